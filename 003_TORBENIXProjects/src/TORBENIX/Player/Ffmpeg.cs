using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using TORBENIX.Projects;

namespace TORBENIX.Player
{
    /// <summary>
    /// Splits and joins recordings by stream copy, through the ffmpeg program.
    /// </summary>
    public static class Ffmpeg
    {
        public static string Executable = "ffmpeg";

        /// <summary>
        /// One new recording for each chapter of the track, beside it.
        /// </summary>
        public static VideoTrackList SplitTrack(VideoTrack track)
        {
            var result = new VideoTrackList();
            string source = track.FileSegments[track.Index];
            int number = 0;
            foreach (var chapter in track.Chapters)
            {
                string target = Path.Combine(Path.GetDirectoryName(source),
                    string.Format("{0}_{1:00}{2}", track.FileNameWithoutExtension, ++number, track.FileExtension));
                Run(string.Format(CultureInfo.InvariantCulture, "-ss {0} -to {1} -i \"{2}\" -map 0 -c copy \"{3}\"",
                    chapter.LowerLimit, chapter.UpperLimit, source, target));
                var part = ProjectManager.CreateVideoTrack(target);
                part.IsChapter = true;
                result.Add(part);
            }
            return result;
        }

        /// <summary>
        /// Joins the recordings, in their order, into one beside the first.
        /// </summary>
        public static VideoTrack MergeTracks(VideoTrackList tracks)
        {
            var first = tracks[0];
            string target = Path.Combine(Path.GetDirectoryName(first.FileSegments[first.Index]),
                first.FileNameWithoutExtension + "_merged" + first.FileExtension);
            Concat(tracks.Select(t => t.FileSegments[t.Index]), "", target);
            return ProjectManager.CreateVideoTrack(target);
        }

        /// <summary>
        /// Joins the files by stream copy into the target, with the given output options;
        /// returns ffmpeg's last message line.
        /// </summary>
        public static string Concat(IEnumerable<string> files, string outputOptions, string target)
        {
            string list = Path.GetTempFileName();
            try
            {
                File.WriteAllLines(list, files.Select(f => "file '" + Path.GetFullPath(f).Replace("'", "'\\''") + "'"));
                return Run(string.Format("-f concat -safe 0 -i \"{0}\" -map 0 -c copy {1} \"{2}\"", list, outputOptions, target));
            }
            finally { File.Delete(list); }
        }

        public static string Run(string arguments)
        {
            var info = new ProcessStartInfo(Executable, "-hide_banner -loglevel error -y " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                CreateNoWindow = true
            };
            using (var process = Process.Start(info))
            {
                string errors = process.StandardError.ReadToEnd();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new ApplicationException("ffmpeg: " + errors);
                return errors.Trim().Split('\n').Last();
            }
        }
    }
}
