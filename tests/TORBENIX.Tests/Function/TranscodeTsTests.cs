/*
 * Checks that the transcode-to-TS function converts an MPEG program stream recording and leaves a
 * TS recording as it is. The test builds a two-second MPEG-2 file with ffmpeg and adds it beside a
 * TS file. It runs FunctionTranscodeTS through the task manager, then checks the track list, the
 * new file's size and duration, and that the TS bytes are unchanged.
 */
using System.IO;
using System.Linq;
using TORBENIX.AppLogic;
using TORBENIX.Function;
using TORBENIX.Player;
using TORBENIX.Projects;
using Xunit;

namespace TORBENIX.Tests.Function
{
    public class TranscodeTsTests
    {
        [Fact]
        public void MpegRecordingBecomesTsAndTsRecordingStays()
        {
            using (var folder = new ProjectFolder())
            {
                ProjectManager.New("P", Project.ProjectType.File);
                string mpg = Path.Combine(folder.Recordings, "film.mpg"), ts = folder.Recording("news.ts");
                Ffmpeg.Run("-f lavfi -i testsrc=duration=2:size=64x48:rate=25 -c:v mpeg2video -f mpeg \"" + mpg + "\"");
                ProjectManager.AddVideoTracks(new[] { mpg, ts });

                var transcode = new FunctionTranscodeTS();
                var ticket = TaskManager.Start("transcode", transcode, SchedulerPrio.CUSTOM_MID2);
                // Wait returns false if 30 seconds pass first, which fails the test before any
                // result is read.
                Assert.True(ticket.Wait(30000));

                Assert.Equal("OK", transcode.StatusMsg());
                var tracks = ProjectManager.Current.VideoTracks;
                string converted = Path.Combine(folder.Recordings, "film.ts");
                // The converted track keeps first place and now points to film.ts beside its
                // source; the TS track stays second.
                Assert.Equal(new[] { converted, ts }, tracks.Select(t => t.VideoFilename));
                Assert.Equal(new FileInfo(converted).Length, tracks[0].FileSize);
                Assert.InRange(new MediaInfo(converted).Duration.ToTimeSpan().TotalSeconds, 1.8, 2.0);
                Assert.Equal(File.ReadAllBytes(ts), File.ReadAllBytes(tracks[1].VideoFilename));
            }
        }
    }
}
