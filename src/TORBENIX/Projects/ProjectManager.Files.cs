using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using TORBENIX.Basics;
using TORBENIX.Player;

namespace TORBENIX.Projects
{
    public static partial class ProjectManager
    {
        public const string FilenameStart = "Project.";
        public const string FilenameExt = "xml";
        public const string TrackFilenameFormat = "Track{0}.vtr";
        public const string MenuFilenameFormat = "Menu{0}.xml";
        public const string ScreenshotPattern = "*.png";

        /// <summary>
        /// The folder of the projects: the preferences' BaseFolder, else one in the user's
        /// application data.
        /// </summary>
        public static string ProjectDirectory
        {
            get
            {
                string folder = new ProjectPreferences().BaseFolder;
                return string.IsNullOrEmpty(folder)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TORBENIX", "Projects")
                    : folder;
            }
        }

        /// <summary>
        /// Writes the current project into the folder: the project file, one file per recording
        /// and one per disc menu.
        /// </summary>
        private static void SaveInternal(string dir)
        {
            Current.UpdateForSave();
            Current.MenuFiles = Current.DiskMenus.Select((m, i) => string.Format(MenuFilenameFormat, i)).ToArray();

            using (var stream = File.Create(Path.Combine(dir, FilenameStart + FilenameExt)))
                new XmlSerializer(typeof(Project)).Serialize(stream, Current);

            for (int i = 0; i < Current.VideoTracks.Count; i++)
                using (var stream = File.Create(Path.Combine(dir, Current.VideoTrackFiles[i])))
                    new BinaryFormatter().Serialize(stream, Current.VideoTracks[i]);

            for (int i = 0; i < Current.DiskMenus.Count; i++)
                using (var stream = File.Create(Path.Combine(dir, Current.MenuFiles[i])))
                    Current.DiskMenus[i].Save(stream);
        }

        /// <summary>
        /// The bytes of the project's folder.
        /// </summary>
        public static long ProjectSize(Project project)
        {
            var dir = new DirectoryInfo(Path.Combine(ProjectDirectory, project.Name));
            return dir.Exists ? dir.GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length) : 0;
        }

        public static double ToMb(long bytes)
        {
            return Math.Round(bytes / (1024.0 * 1024.0), 2);
        }

        public static string[] GetScreenshotFiles(Project project)
        {
            string dir = Path.Combine(ProjectDirectory, project.Name);
            return Directory.Exists(dir) ? Directory.GetFiles(dir, ScreenshotPattern) : new string[0];
        }

        /// <summary>
        /// Writes the frame of the video file at the seconds into the project's folder, as its
        /// next screenshot (a PNG, which GetScreenshotFiles counts); ffmpeg takes the frame,
        /// decoding from a second before it, so the last frames of the file give theirs too;
        /// within the last frame, where no frame starts at or after the seconds, that frame.
        /// </summary>
        public static string SaveScreenshot(Project project, string videoFile, double seconds)
        {
            string dir = Directory.CreateDirectory(Path.Combine(ProjectDirectory, project.Name)).FullName;
            int number = GetScreenshotFiles(project).Length;
            string target;
            do
                target = Path.Combine(dir, string.Format("Screenshot{0:000}.png", ++number));
            while (File.Exists(target));
            double before = Math.Max(0, seconds - 1);
            string input = string.Format(CultureInfo.InvariantCulture, "-ss {0} -i \"{1}\"", before, videoFile);
            Ffmpeg.Run(string.Format(CultureInfo.InvariantCulture, "{0} -ss {1} -frames:v 1 \"{2}\"", input, seconds - before, target));
            if (!File.Exists(target))
                Ffmpeg.Run(input + " -update 1 \"" + target + "\"");
            if (!File.Exists(target))
                throw new ApplicationException("ffmpeg: no picture at " + seconds.ToString(CultureInfo.InvariantCulture) + " s of " + videoFile);
            return target;
        }

        private static VideoTrackList CreateVideoTracks(string[] fileNames)
        {
            return new VideoTrackList(fileNames.Select(CreateVideoTrack).Where(t => t != null));
        }

        /// <summary>
        /// Puts the audio streams of each recording in the order of their PIDs.
        /// </summary>
        private static void NormalizeAudioTracks(VideoTrackList tracks)
        {
            foreach (var track in tracks)
                track.Tracks.AudioTracks.Sort();
        }

        /// <summary>
        /// Adds the new recordings to the current project and selects them.
        /// </summary>
        private static void AddVideoTracks(VideoTrackList tracks)
        {
            ShowTranscodingInfo(tracks);
            Current.VideoTracks.AddRange(tracks);
            Context.SelectedRecordings = new VideoTrackList(tracks);
            if (RunAnalyserQuickStep != null)
                tracks.ForEach(t => RunAnalyserQuickStep(t));
        }
    }
}
