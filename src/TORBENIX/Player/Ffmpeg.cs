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
            string stem = Path.Combine(Path.GetDirectoryName(source), track.FileNameWithoutExtension);
            // The parts are the files this run writes: files of their names are removed before it.
            var targets = track.Chapters.Select((c, i) => string.Format("{0}_{1:00}{2}", stem, i + 1, track.FileExtension)).ToList();
            targets.ForEach(File.Delete);
            // One run cuts at the starts of the chapters after the first (a single chapter's time lies
            // past any end), so the parts meet at a key frame and hold each frame of the recording once.
            if (track.Chapters.Count > 0)
                Run(string.Format("-i \"{0}\" -map 0 -c copy -f segment -segment_times {1} -segment_start_number 1 -reset_timestamps 1 \"{2}\"", source,
                    string.Join(",", track.Chapters.Skip(1).Select(c => c.LowerLimit.ToString(CultureInfo.InvariantCulture)).DefaultIfEmpty(int.MaxValue.ToString())),
                    stem.Replace("%", "%%") + "_%02d" + track.FileExtension));
            // A chapter that starts after the last key frame gets no file: it stays in the part before it.
            foreach (string target in targets.Where(File.Exists))
            {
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
