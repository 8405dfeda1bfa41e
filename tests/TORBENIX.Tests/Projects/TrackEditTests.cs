/*
 * Makes real MPEG-2 recordings with ffmpeg and counts their frames with ffprobe for the tests. It
 * also tests how ProjectManager sorts recordings by path, and how the project moves recordings,
 * audio tracks and other tracks within their lists.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using TORBENIX.Player;
using TORBENIX.Projects;
using Xunit;

namespace TORBENIX.Tests.Projects
{
    public class TrackEditTests
    {
        /// <summary>An MPEG-2 recording that ffmpeg itself makes.</summary>
        internal static string Encoded(ProjectFolder folder, string name, int seconds)
        {
            // The test source runs for the given seconds at 25 frames a second in a 64x48 picture,
            // so 2 seconds give about 50 frames. -y overwrites a file of the same name, and
            // WaitForExit returns once ffmpeg has exited.
            string path = Path.Combine(folder.Recordings, name);
            var process = Process.Start(new ProcessStartInfo(Ffmpeg.Executable, "-hide_banner -loglevel error -y -f lavfi -i testsrc=duration="
                + seconds + ":size=64x48:rate=25 -c:v mpeg2video -f mpegts \"" + path + "\"") { UseShellExecute = false });
            process.WaitForExit();
            return path;
        }

        /// <summary>The video frames of the recording, as ffprobe counts them.</summary>
        internal static int Frames(string file)
        {
            // ffprobe counts the packets of the first video stream and prints the number alone.
            // The first line of its output is parsed, and int.Parse throws if nothing was printed.
            var process = Process.Start(new ProcessStartInfo("ffprobe", "-v error -select_streams v:0 -count_packets -show_entries stream=nb_read_packets -of default=nw=1:nk=1 \"" + file + "\"")
                { UseShellExecute = false, RedirectStandardOutput = true });
            string frames = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return int.Parse(frames.Split('\n')[0]);
        }

        [Fact]
        public void RecordingsAreSortedByPathAndMovedInTheirLists()
        {
            using (var folder = new ProjectFolder())
            {
                ProjectManager.New("P", Project.ProjectType.File);
                string a = folder.Recording("a.ts"), b = folder.Recording("b.ts");
                // The tracks are added b first, and SortRecordings orders this list by path,
                // giving a, b.
                var tracks = new VideoTrackList(ProjectManager.AddVideoTracks(new[] { b, a }));
                ProjectManager.SortRecordings(tracks);
                Assert.Equal(new[] { a, b }, tracks.Select(t => t.FileSegments[0]));

                var project = ProjectManager.Current;
                // The project's own list still holds b, a, so moving index 0 down gives a, b.
                project.MoveVideoTrackInVideoTrackList(0, Project.MoveDirection.DOWN);
                Assert.Equal(new[] { a, b }, project.VideoTracks.Select(t => t.FileSegments[0]));

                project.Recording = project.VideoTracks[0];
                project.Recording.Tracks.AudioTracks.AddRange(new AudioTrack[] { new MpegAudioTrack { Position = 0x101, Description = "de" }, new AudioTrack { Position = 0x102, Description = "en" } });
                project.Recording.Tracks.OtherTracks.AddRange(new[] { new OtherTrack { PID = 0x200 }, new OtherTrack { PID = 0x201 } });
                // Moving audio track 1 up swaps the descriptions to en, de, while the first slot
                // keeps Position 0x101. Other tracks move together with their PIDs, giving 0x201,
                // 0x200.
                project.MoveAudioTrack(1, Project.MoveDirection.UP);
                project.MoveOtherTrack(0, Project.MoveDirection.DOWN);

                Assert.Equal(new[] { "en", "de" }, project.Recording.Tracks.AudioTracks.Select(t => t.Description));
                Assert.Equal(0x101, project.Recording.Tracks.AudioTracks[0].Position);
                Assert.Equal(new long[] { 0x201, 0x200 }, project.Recording.Tracks.OtherTracks.Select(t => t.PID));
            }
        }
    }
}
