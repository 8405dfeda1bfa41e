/*
 * Builds cut previews from a written recording and checks which frame ranges each preview holds.
 * Preview answers the modal dialog that CreatePreviewFile shows by clicking one of its buttons
 * from a timer.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TORBENIX.Editor;
using TORBENIX.Function;
using TORBENIX.Projects;
using Xunit;

namespace TORBENIX.Tests.Function
{
    public class PreviewCutTests
    {
        /// <summary>
        /// Gives the byte offset of a frame: two packets in, then one 188-byte packet per frame.
        /// For example, At(100) = 102 × 188 = 19176.
        /// </summary>
        private static long At(long frame) { return (2 + frame) * 188; }

        /// <summary>Creates the preview, answering its dialog with the button of that text.</summary>
        private static byte[] Preview(VideoTrack track, CutArea cutOne, CutArea cutTwo, string answer)
        {
            var timer = new Timer { Interval = 300 };
            // The Windows Forms timer ticks on this thread inside the modal dialog's message loop,
            // so it can press the button while CreatePreviewFile still waits. It stops after the
            // first dialog it finds, and First throws if no button has that text.
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                if (dialog == null) return;
                timer.Stop();
                dialog.Controls.OfType<Button>().First(b => b.Text == answer).PerformClick();
            };
            timer.Start();
            return File.ReadAllBytes(FunctionPreviewCut.CreatePreviewFile(track, new VideoFrameIndexer(track), cutOne, cutTwo));
        }

        [Fact]
        public void NewPreviewHoldsTheFramesAroundTheCutsAndTheBackgroundOneTheAreasLessTheCuts()
        {
            using (var folder = new ProjectFolder())
            {
                ProjectManager.New("P", Project.ProjectType.File);
                string file = Path.Combine(folder.Recordings, "film.ts");
                TsFile.Write(file, 48, 3, 1200);
                var track = ProjectManager.AddVideoTracks(file).Single();
                var source = File.ReadAllBytes(file);
                // Joins the byte ranges given as pairs of frames, each running from its first
                // frame up to, but not including, its second.
                byte[] Frames(params long[] areas) =>
                    Enumerable.Range(0, areas.Length / 2).SelectMany(i => source.Skip((int)At(areas[2 * i])).Take((int)(At(areas[2 * i + 1]) - At(areas[2 * i])))).ToArray();
                var cutOne = new CutArea { Begin = At(100), CuttedStart = At(400), End = At(500) };
                var cutTwo = new CutArea { Begin = At(600), CuttedEnd = At(700), End = At(1100) };

                // A new preview holds the 250 frames before cutOne's CuttedStart (150 to 400) and
                // the 250 after cutTwo's CuttedEnd (700 to 950).
                Assert.Equal(Frames(400 - 250, 400, 700, 700 + 250), Preview(track, cutOne, cutTwo, "New preview"));
                // With cutTwo ending at 850, the after-part stops there instead of at 950.
                Assert.Equal(Frames(400 - 250, 400, 700, 850), Preview(track, cutOne, new CutArea { Begin = At(600), CuttedEnd = At(700), End = At(850) }, "New preview"));
                // A background preview holds each area less its cut part: 100 to 400, 500 to 600
                // and 700 to 1100.
                Assert.Equal(Frames(100, 400, 500, 600, 700, 1100), Preview(track, cutOne, cutTwo, "Background preview"));
            }
        }
    }
}
