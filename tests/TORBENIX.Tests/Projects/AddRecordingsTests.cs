/*
 * Tests that adding recordings to a new project appends video tracks to it. Size, duration and
 * aspect ratio come from the file, or from a metadata XML beside it when one exists. Each file
 * added alone gives one track, while the files of a VIDEO_TS folder together give a single track
 * for the folder.
 */
using System.IO;
using System.Linq;
using TORBENIX.Basics;
using TORBENIX.Projects;
using Xunit;

namespace TORBENIX.Tests.Projects
{
    public class AddRecordingsTests
    {
        [Fact]
        public void RecordingGetsSizeDurationAndAspectRatioFromTheFile()
        {
            using (var folder = new ProjectFolder())
            {
                ProjectManager.New("P", Project.ProjectType.File);
                // A 12.5-second recording; the duration comes back as 00:00:12.500.
                string file = folder.Recording("film.ts", 12.5, aspectCode: 2);

                var track = ProjectManager.AddVideoTracks(file).Single();

                Assert.Equal(new FileInfo(file).Length, track.FileSize);
                Assert.Equal("00:00:12.500", track.Duration.ToString());
                Assert.Equal("43", track.DvdHeaderAR);
                // With no XML beside the recording, the metadata is read from the file itself.
                Assert.False(track.RecordingMetadata.LoadedFromSourceFile);
                Assert.Same(track, ProjectManager.Current.VideoTracks.Single());
                // Adding a track also makes it the current recording of the context.
                Assert.Same(track, Context.Recording);
            }
        }

        [Fact]
        public void ReceiverMetadataBesideTheRecordingIsUsed()
        {
            using (var folder = new ProjectFolder())
            {
                ProjectManager.New("P", Project.ProjectType.File);
                string file = folder.Recording("news.ts");
                // The XML shares the recording's name with an .xml extension. FileSizeTo gives the
                // size, and the test expects one minute from DurationTo, which 600000000 TimeSpan
                // ticks of 100 ns make.
                File.WriteAllText(Path.ChangeExtension(file, ".xml"),
                    "<RecordingMetadata><FileSegmentMetadataList><FileSegmentMetadata FileSizeTo=\"5000\" DurationTo=\"600000000\" /></FileSegmentMetadataList>"
                    + "<DvdHeader AR_Str=\"16:9\" /><FileHeader DisplayAspectRatio=\"2\" FrameRate=\"25\" /></RecordingMetadata>");

                var track = ProjectManager.AddVideoTracks(file).Single();

                Assert.True(track.RecordingMetadata.LoadedFromSourceFile);
                Assert.Equal(5000, track.FileSize);
                Assert.Equal(1, track.Duration.Minutes);
                // The "16:9" string loses its colon.
                Assert.Equal("169", track.DvdHeaderAR);
                Assert.Equal("4:3", track.FileHeaderAR);
                Assert.Equal(FramesPerSecond.FPS_PAL, track.ProposedFormat);
            }
        }

        [Fact]
        public void SeveralFilesGiveOneTrackEachAndAVideoTsFolderOne()
        {
            using (var folder = new ProjectFolder())
            {
                ProjectManager.New("P", Project.ProjectType.File);
                var tracks = ProjectManager.AddVideoTracks(new[] { folder.Recording("a.ts"), folder.Recording("b.ts") });
                Assert.Equal(2, tracks.Count);

                string videoTs = Directory.CreateDirectory(Path.Combine(folder.Recordings, "DISC", "VIDEO_TS")).FullName;
                // The IFO starts with the text that the asserts below expect as the track format's
                // Plutostyle.
                File.WriteAllText(Path.Combine(videoTs, "VIDEO_TS.IFO"), "DVDVIDEO-VMG....");
                File.WriteAllText(Path.Combine(videoTs, "VTS_01_1.VOB"), "");
                // The folder's files, sorted, give one track whose first segment is the VIDEO_TS
                // folder itself.
                var dvd = ProjectManager.AddVideoTracks(Directory.GetFiles(videoTs).OrderBy(f => f).ToArray()).Single();

                Assert.Equal(videoTs, dvd.FileSegments[0]);
                Assert.Equal("DVDVIDEO-VMG", dvd.Format.Plutostyle);
                Assert.Equal(OutputFormat.TS, dvd.Currentformat);
                // Two tracks from before plus the one for the folder.
                Assert.Equal(3, ProjectManager.Current.VideoTracks.Count);
                Assert.Equal(1, ProjectManager.Current.VideoTracks.Count(t => t.FileSegments[0] == videoTs));
                ProjectManager.Save();
                // After Save, the DVD track's DvdHeaderAR reads "169".
                Assert.Equal("169", dvd.DvdHeaderAR);
            }
        }
    }
}
