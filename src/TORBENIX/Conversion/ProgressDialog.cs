using System;
using System.Windows.Forms;

namespace TORBENIX.Conversion
{
    /// <summary>
    /// A small window that shows what a long search is doing, with a button to cancel it.
    /// </summary>
    public class ProgressDialog : Form
    {
        public Label label1;
        public Boolean _canceled;

        public ProgressDialog()
        {
            label1 = new Label { Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter };
            var cancel = new Button { Text = "Abbrechen", Dock = DockStyle.Bottom };
            cancel.Click += (s, e) => _canceled = true;
            Controls.Add(label1);
            Controls.Add(cancel);
            Width = 360;
            Height = 130;
            StartPosition = FormStartPosition.CenterScreen;
        }

        /// <summary>The window's title, shown in label1 too.</summary>
        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                if (label1 != null)
                    label1.Text = value;
            }
        }

        public void Show(String text)
        {
            Text = text;
            Show();
        }
    }
}
