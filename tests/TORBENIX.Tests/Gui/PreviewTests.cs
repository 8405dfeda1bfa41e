/*
 * Tests PreviewPlayer, the recordings step's preview, by checking the MediaUriPlayer it drives and
 * the playback position saved in the project. One test loads a four-second recording, steps and
 * seeks, works out the position inside the cut recording, and switches between the recording and a
 * generated cut preview. The other test takes screenshots at three positions and checks that the
 * project stores and counts them.
 */
using System;
using System.IO;
using System.Linq;
using TORBENIX.AppLogic;
using TORBENIX.Gui._2Recordings;
using TORBENIX.Projects;
using TORBENIX.Tests.Projects;
using WPFMediaKit.DirectShow.MediaPlayers;
using Xunit;

namespace TORBENIX.Tests.Gui
{
    /// <summary>
    /// The preview of the recordings step, through what it hands to its player.
    /// </summary>
    public class PreviewTests
    {
        /// <summary>A recording of four seconds, 25 frames a second, added to the project and selected.</summary>
        private static VideoTrack Film(ProjectFolder folder)
        {
            // Single requires that AddVideoTracks added exactly one track.
            return ProjectManager.AddVideoTracks(TrackEditTests.Encoded(folder, "film.ts", 4)).Single();
        }

        [Fact]
        public void ThePreviewPlaysTheSelectedRecordingAtItsPositionAndThePreviewOfItsCuts()
        {
            using (var folder = new ProjectFolder())
            {
                ProjectManager.New("P", Project.ProjectType.File);
                var track = Film(folder);
                var player = new MediaUriPlayer();
                var preview = new PreviewPlayer(player);

                preview.Load(track);
                Assert.Equal(track.VideoFilename, player.Source.LocalPath);
                Assert.InRange(preview.Duration, 3.9, 4.1);
                preview.Position = 2;
                // One frame step from 2 s at 25 frames a second adds 1/25 = 0.04 s, so both the
                // player and the saved playback position read 2.04.
                preview.Step(1);
                Assert.Equal(2.04, player.Position.TotalSeconds, 3);
                Assert.Equal(2.04, AL.Init.ProjectGettingWorkedOn.PlaybackPosition.Value, 3);

                // the second second is cut out: the cut recording is one second shorter before the position
                long length = new FileInfo(track.VideoFilename).Length;
                // With the bytes from a quarter to a half of a four-second file cut, 2.04 s in the
                // recording lies at 2.04 − 1 = 1.04 s in the cut recording.
                track.CutAreas.Add(new CutArea { Begin = length / 8, CuttedStart = length / 4, CuttedEnd = length / 2, End = length * 5 / 8 });
                Assert.Equal(1.04, preview.CutPosition, 2);

                preview.PlayPause();
                // Loading the same track again while it plays is expected to keep it playing.
                preview.Load(track);
                Assert.True(player.IsPlaying);

                // The cut preview plays a separate generated file. While it plays, the project's
                // playback position is null and the preview's position equals the cut position.
                Assert.True(preview.LoadCutPreview());
                Assert.True(player.IsPlaying);
                Assert.True(File.Exists(preview.File));
                Assert.NotEqual(track.VideoFilename, preview.File);
                preview.Pause();
                Assert.Null(AL.Init.ProjectGettingWorkedOn.PlaybackPosition);
                Assert.Equal(preview.Position, preview.CutPosition);

                // Loading the recording again returns to its own file, stopped, with the playback
                // position reset to 0.
                preview.Load(track);
                Assert.Equal(track.VideoFilename, preview.File);
                Assert.False(player.IsPlaying);
                Assert.Equal(0, AL.Init.ProjectGettingWorkedOn.PlaybackPosition);
            }
        }

        [Fact]
        public void AScreenshotOfThePositionGoesIntoTheProjectAndIsCounted()
        {
            using (var folder = new ProjectFolder())
            {
                ProjectManager.New("P", Project.ProjectType.File);
                var preview = new PreviewPlayer(new MediaUriPlayer());
                preview.Load(ProjectManager.AddVideoTracks(TrackEditTests.Encoded(folder, "film.ts", 12)).Single());

                preview.Position = 1;
                // Each screenshot is returned as a file path. The project collects these paths and
                // keeps their count as a string.
                string first = preview.SaveScreenshot();
                // the last part: a second's seek before the file's end finds no picture there
                preview.Position = 11.9;
                string second = preview.SaveScreenshot();
                // at the end, where the player stands after playing, the last frame
                preview.Position = preview.Duration;
                string last = preview.SaveScreenshot();
                // A time two seconds past the end is expected to throw ApplicationException and
                // add no screenshot, so the count stays at three.
                Assert.Throws<ApplicationException>(() => ProjectManager.SaveScreenshot(ProjectManager.Current, preview.File, preview.Duration + 2));

                Assert.Equal(new[] { first, second, last }, ProjectManager.Current.ScreenshotFiles.OrderBy(f => f));
                Assert.Equal("3", ProjectManager.Current.GuiAmountScreenshots);
                // A PNG file starts with the byte 0x89 followed by the letters PNG.
                Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(first).Take(4));
                // Different positions must give different pictures, which shows that each seek
                // took effect.
                Assert.NotEqual(File.ReadAllBytes(first), File.ReadAllBytes(second));
                Assert.NotEqual(File.ReadAllBytes(second), File.ReadAllBytes(last));
            }
        }
    }
}
