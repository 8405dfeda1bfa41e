/*
 * Tests the WinForms file and folder dialog helpers against the real modal dialogs. Before each
 * helper call blocks in its dialog, Answer arms a timer. On a tick, the timer finds the newest
 * modal form, fills in or clicks its controls, and then the helper's return value is checked. All
 * walks the whole control tree, so nested buttons and boxes can be found by their text.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TORBENIX.GuiWinForms;
using Xunit;

namespace TORBENIX.Tests.GuiWinForms
{
    public class WinFormsHelperTests
    {
        private static System.Collections.Generic.IEnumerable<Control> All(Control c)
        {
            // Depth first: each child is followed by all of its descendants.
            return c.Controls.Cast<Control>().SelectMany(k => new[] { k }.Concat(All(k)));
        }

        /// <summary>Answers the next dialog that opens on this thread.</summary>
        private static void Answer(Action<Form> answer)
        {
            // A WinForms Timer ticks through the message loop of this thread, and the modal dialog
            // keeps that loop running while the helper call blocks.
            var timer = new Timer { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                // Ticks before the dialog opens do nothing, and the timer keeps waiting.
                if (dialog == null) return;
                // Stopping before answering keeps a later dialog from being answered by the same
                // timer.
                timer.Stop();
                answer(dialog);
            };
            timer.Start();
        }

        private static void Click(Form dialog, string text)
        {
            All(dialog).OfType<Button>().First(b => b.Text == text).PerformClick();
        }

        [Fact]
        public void FileDialogsStartInTheFolderWithTheFilterAndReturnTheChosenFile()
        {
            using (var temp = new TempFolder())
            {
                File.WriteAllText(temp.File("rec.ts"), "");
                string shownFilter = null, shownFolder = null;
                Answer(d =>
                {
                    var boxes = All(d).OfType<ComboBox>().ToList();
                    shownFilter = boxes.First(b => b.Text == "TS files").Text;
                    // The folder box is found by its type name; it shows only the folder's last
                    // name, so the assert below compares against Path.GetFileName.
                    shownFolder = All(d).First(c => c.GetType().Name == "DirComboBox").Text;
                    // The empty combo box is the file name box; typing a name and clicking Open
                    // picks that file.
                    boxes.First(b => b.Text == "").Text = "rec.ts";
                    Click(d, "Open");
                });
                Assert.Equal(temp.File("rec.ts"), WinFormsHelper.SelectFileDialog(temp.Path, "TS files|*.ts", "ts"));
                Assert.Equal(Path.GetFileName(temp.Path), shownFolder);
                Assert.Equal("TS files", shownFilter);

                Answer(d =>
                {
                    All(d).OfType<ComboBox>().First(b => b.Text == "").Text = "cut";
                    Click(d, "Save");
                });
                // The helper adds the default extension, so the typed name "cut" comes back as
                // cut.ts in the folder.
                Assert.Equal(temp.File("cut.ts"), WinFormsHelper.SaveFileDialog(temp.Path, "TS files|*.ts", "ts"));

                Answer(d => Click(d, "Cancel"));
                // Cancelling gives an empty string, not null.
                Assert.Equal("", WinFormsHelper.SelectFileDialog(temp.Path, "TS files|*.ts", "ts"));
            }
        }

        [Fact]
        public void FolderDialogReturnsTheFolderOrEmptyWhenCancelled()
        {
            using (var temp = new TempFolder())
            {
                Answer(d => Click(d, "OK"));
                Assert.Equal(temp.Path, WinFormsHelper.SelectFolderDialog(temp.Path));

                Answer(d => Click(d, "Cancel"));
                Assert.Equal("", WinFormsHelper.SelectFolderDialog(temp.Path));
            }
        }
    }
}
