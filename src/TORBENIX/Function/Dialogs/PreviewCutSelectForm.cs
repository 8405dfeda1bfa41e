using System;
using System.Windows.Forms;

namespace TORBENIX.Function.Dialogs
{
    /// <summary>
    /// Shows the parts around the two cuts that a preview would show, and asks whether to make
    /// a new preview recording of them or to use the background preview.
    /// </summary>
    public class PreviewCutSelectForm : Form
    {
        private readonly Label labelStart = new Label { AutoSize = true, Top = 10, Left = 10, Name = "labelStart" };
        private readonly Label labelEnd = new Label { AutoSize = true, Top = 35, Left = 10, Name = "labelEnd" };
        private readonly Button buttonNew = new Button { Text = "New preview", Top = 65, Left = 10, Width = 110, Name = "buttonNew", DialogResult = DialogResult.OK };
        private readonly Button buttonBackground = new Button { Text = "Background preview", Top = 65, Left = 130, Width = 130, Name = "buttonBackground", DialogResult = DialogResult.Cancel };

        public PreviewCutSelectForm()
        {
            Text = "Preview of the cuts";
            ClientSize = new System.Drawing.Size(280, 100);
            Controls.AddRange(new Control[] { labelStart, labelEnd, buttonNew, buttonBackground });
            AcceptButton = buttonNew;
            CancelButton = buttonBackground;
        }

        /// <summary>
        /// True when the user chose a new preview recording.
        /// </summary>
        public bool CreateNewVideoTrackPreview
        {
            get { return DialogResult == DialogResult.OK; }
        }

        public void SetRemoveAreaStart(long startPosition, long startFrames, long endPosition, long endFrames)
        {
            labelStart.Text = Describe("Before the first cut", startPosition, startFrames, endPosition, endFrames);
        }

        public void SetRemoveAreaEnd(long startPosition, long startFrames, long endPosition, long endFrames)
        {
            labelEnd.Text = Describe("After the second cut", startPosition, startFrames, endPosition, endFrames);
        }

        private static string Describe(string what, long startPosition, long startFrames, long endPosition, long endFrames)
        {
            return String.Format("{0}: {1} frames from byte {2}, {3} frames to byte {4}", what, startFrames, startPosition, endFrames, endPosition);
        }
    }
}
