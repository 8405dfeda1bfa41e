/*
 * Toggles the job events window: it opens a new one when none exists or the last is disposed or
 * hidden, and otherwise closes it.
 */
using TORBENIX.Function.Properties;
using TORBENIX.GuiBasics;

using System.Windows.Forms;

namespace TORBENIX.Function
{
	public class JobEventsFormStarter
	{
        public static void ToggleWindow()
        {
            if (JobEventsForm.last_window == null || JobEventsForm.last_window.IsDisposed || !JobEventsForm.last_window.Visible)
                JobEventsForm.ShowWindow();
            else
                JobEventsForm.last_window.Close();
        }
	}
}
