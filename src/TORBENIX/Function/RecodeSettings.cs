using System;
using System.Collections.Generic;
using System.Linq;
using TORBENIX.Authoring;
using TORBENIX.Conversion;

namespace TORBENIX.Function
{
    /// <summary>
    /// A recode of the recordings with a profile, as a step of an export; and the holder of a
    /// named profile in the program's list of profiles (SettingsManagerRecode).
    /// </summary>
    public class RecodeSettings : ExportSettings
    {
        public RecodeSettings(bool iso, bool write, RecodeProfileSetting profile, bool isFinal)
        {
            Iso = iso;
            Write = write;
            IsFinal = isFinal;
            SetProfiles(profile);
            InfoText = "Recode" + (profile == null ? "" : " " + profile.ProfileName);
        }

        public List<RecodeProfileSetting> Profiles { get; private set; }

        public void SetProfiles(params RecodeProfileSetting[] profiles)
        {
            Profiles = profiles.ToList();
        }

        /// <summary>
        /// A profile that keeps the video only moves it into MP4 files; any other is encoded.
        /// </summary>
        internal override void Run(DiskBurner burner, string outputFolder)
        {
            if (Profiles[0] == null)
                throw new ApplicationException("Choose a recode profile first.");
            if (Profiles[0].CodecType == RecodeProfileSetting.CODEC_TYPE.KeepVideo)
                burner.Cut(this, new FunctionCutMp4(), ExportFormats.MP4, outputFolder, false, null);
            else
                burner.Cut(this, new FunctionRecode(), ExportFormats.TS, outputFolder, true, null, Profiles[0]);
        }
    }

    /// <summary>
    /// The program's recode profiles by their names: the built-in ones, then the user's, which
    /// SaveRecodeProfile keeps.
    /// </summary>
    public static class SettingsManagerRecode
    {
        /// <summary>
        /// Name of a profile that was removed: it is dropped at the next save.
        /// </summary>
        public const string Deleted = "deleted";

        public static readonly RecodeProfileSetting[] BuiltIn =
        {
            new RecodeProfileSetting { ProfileName = "MP4", CodecType = RecodeProfileSetting.CODEC_TYPE.KeepVideo, KeepResolution = true },
            new RecodeProfileSetting { ProfileName = "H.264", CodecType = RecodeProfileSetting.CODEC_TYPE.H264, KeepResolution = true, DataRateMode = RecodeProfileSetting.DATARATE_MODE.HIGH },
            new RecodeProfileSetting { ProfileName = "MPEG-2", CodecType = RecodeProfileSetting.CODEC_TYPE.MPEG2, FileFormat = RecodeProfileSetting.FILE_FORMAT.TS, KeepResolution = true, DataRateMode = RecodeProfileSetting.DATARATE_MODE.VERY_HIGH }
        };

        private static Dictionary<string, RecodeSettings> recodeSettingsDict;

        public static Dictionary<string, RecodeSettings> RecodeSettingsDict
        {
            get
            {
                if (recodeSettingsDict == null)
                    recodeSettingsDict = BuiltIn.Concat(SaveRecodeProfile.Load())
                        .ToDictionary(p => p.ProfileName, p => new RecodeSettings(false, false, p, false));
                return recodeSettingsDict;
            }
        }

        public static bool IsBuiltIn(string name)
        {
            return BuiltIn.Any(p => p.ProfileName == name);
        }

        /// <summary>
        /// Adds an empty profile of the name to the list.
        /// </summary>
        public static RecodeProfileSetting AddProfile(string name)
        {
            var profile = new RecodeProfileSetting { ProfileName = name, IsDeletable = true };
            RecodeSettingsDict[name] = new RecodeSettings(false, false, profile, false);
            return profile;
        }

        /// <summary>
        /// Drops the removed profiles and saves the user's.
        /// </summary>
        public static void SaveRecodeSettingsToFile(IDisposable owner)
        {
            foreach (var name in RecodeSettingsDict.Where(e => e.Value.Profiles[0].ProfileName == Deleted).Select(e => e.Key).ToList())
                RecodeSettingsDict.Remove(name);
            SaveRecodeProfile.Save(RecodeSettingsDict.Where(e => !IsBuiltIn(e.Key)).Select(e => e.Value.Profiles[0]).ToList());
        }
    }

    public static class AddEditTitleHelper
    {
        /// <summary>
        /// The first name "Profile N" that is none of the titles and no profile's.
        /// </summary>
        public static string GenerateAddTitle(IEnumerable<string> titles)
        {
            int number = 1;
            while (titles.Contains("Profile " + number) || SettingsManagerRecode.RecodeSettingsDict.ContainsKey("Profile " + number))
                number++;
            return "Profile " + number;
        }
    }
}
