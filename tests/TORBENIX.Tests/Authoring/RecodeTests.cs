/*
 * Checks the export page's recode. A recode step runs through DiskBurnerTests.Export, and ffmpeg
 * and ffprobe read back the MP4 it writes. Profiles are added and removed through
 * SettingsManagerRecode and stored at SaveRecodeProfile.FilePath, a static path that the test sets
 * to a temporary file and restores. FunctionRecode.EstimatedSize is checked against a data rate.
 */
using System.IO;
using System.Linq;
using TORBENIX.Authoring;
using TORBENIX.Editor;
using TORBENIX.Function;
using TORBENIX.Player;
using TORBENIX.Projects;
using TORBENIX.Tests.Function;
using Xunit;

namespace TORBENIX.Tests.Authoring
{
    /// <summary>
    /// The recode of the export page: its profiles and the size estimate.
    /// </summary>
    public class RecodeTests
    {
        [Fact]
        public void RecodeEncodesWithTheProfileOrMovesTheVideoIntoMp4()
        {
            using (var folder = new ProjectFolder())
            {
                CutTests.Encoded(folder);
                // A null profile stops the step with this single line.
                Assert.Equal("Choose a recode profile first.", DiskBurnerTests.Export(new BackgroundTaskList(), new RecodeSettings(false, false, null, false)).Single());

                DiskBurnerTests.Export(new BackgroundTaskList(), new RecodeSettings(false, false, SettingsManagerRecode.BuiltIn[0], false));
                // Bytes 4 to 7 of an MP4 file hold the "ftyp" box type, so this shows that the
                // file is MP4.
                Assert.Equal("ftyp", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(Path.Combine(folder.Output, "show.mp4")), 4, 4));

                Directory.Delete(folder.Output, true);
                var track = ProjectManager.Current.VideoTracks[0];
                track.CutAreas.Add(new CutArea(new VideoFrameIndexer(track), track.StartByte, 12, 24));
                // The profile sets 32 by 24 pixels. A gray raw frame is one byte per pixel, so its
                // 32 * 24 = 768 bytes prove the resolution.
                var profile = new RecodeProfileSetting { ProfileName = "Small", CodecType = RecodeProfileSetting.CODEC_TYPE.H264, ResolutionX = 32, ResolutionY = 24, DataRateManValue = 200 };
                Assert.Equal("Success: Recode Small", DiskBurnerTests.Export(new BackgroundTaskList(), new RecodeSettings(false, false, profile, false)).Single());
                string output = Path.Combine(folder.Output, "show.mp4");
                string frame = Path.Combine(folder.Recordings, "frame.raw");
                Ffmpeg.Run("-i \"" + output + "\" -frames:v 1 -f rawvideo -pix_fmt gray \"" + frame + "\"");
                Assert.Equal(32 * 24, new FileInfo(frame).Length);
                string frames = Path.Combine(folder.Recordings, "frames.txt");
                // ffprobe counts the decoded frames into the file. After the added cut, 38 must
                // remain, and show.mp4 must be the only file left in the output folder.
                DiskUtil.Run("ffprobe", "-v error -select_streams v -count_frames -show_entries stream=nb_read_frames -of csv=p=0 \"" + output + "\"", null, frames);
                Assert.Equal("38", File.ReadAllText(frames).Trim());
                Assert.Equal(new[] { "show.mp4" }, Directory.GetFiles(folder.Output).Select(Path.GetFileName));
            }
        }

        [Fact]
        public void ProfilesAreAddedSavedAndRemovedAndNewOnesGetAFreeName()
        {
            string file = SaveRecodeProfile.FilePath;
            using (var temp = new TempFolder())
            {
                try
                {
                    SaveRecodeProfile.FilePath = temp.File("profiles.xml");
                    var titles = SettingsManagerRecode.BuiltIn.Select(p => p.ProfileName).ToList();
                    string name = AddEditTitleHelper.GenerateAddTitle(titles);
                    SettingsManagerRecode.AddProfile(name).ResolutionX = 640;
                    // Called with the same list, the generator must now give another name, so the
                    // added profile counts as taken.
                    Assert.NotEqual(name, AddEditTitleHelper.GenerateAddTitle(titles));

                    SettingsManagerRecode.SaveRecodeSettingsToFile(null);
                    SaveRecodeProfile.FilePath = temp.File("profiles.xml");
                    Assert.Equal(640, SaveRecodeProfile.Load().Single(p => p.ProfileName == name).ResolutionX);

                    // A profile named Deleted marks the entry for removal. After the save, neither
                    // the dictionary nor the file holds it, while every built-in profile stays.
                    SettingsManagerRecode.RecodeSettingsDict[name].SetProfiles(new RecodeProfileSetting { ProfileName = SettingsManagerRecode.Deleted });
                    SettingsManagerRecode.SaveRecodeSettingsToFile(null);
                    Assert.False(SettingsManagerRecode.RecodeSettingsDict.ContainsKey(name));
                    SaveRecodeProfile.FilePath = temp.File("profiles.xml");
                    Assert.DoesNotContain(SaveRecodeProfile.Load(), p => p.ProfileName == name);
                    Assert.True(titles.All(SettingsManagerRecode.RecodeSettingsDict.ContainsKey));
                }
                finally { SaveRecodeProfile.FilePath = file; }
            }
        }

        [Fact]
        public void SizeEstimateFollowsTheDataRate()
        {
            using (var folder = new ProjectFolder())
            {
                CutTests.Encoded(folder);
                var profile = new RecodeProfileSetting { DataRateManValue = 1000 };
                // A rate of 1000 must give an estimate between 230000 and 260000 for the encoded
                // recording. A null profile gives 0.
                Assert.InRange(FunctionRecode.EstimatedSize(profile, ProjectManager.Current.VideoTracks), 230000, 260000);
                Assert.Equal(0, FunctionRecode.EstimatedSize(null, ProjectManager.Current.VideoTracks));
            }
        }
    }
}
