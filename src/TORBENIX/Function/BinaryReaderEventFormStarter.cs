using TORBENIX.Function.Properties;
using TORBENIX.GuiBasics;

using System.Windows.Forms;

namespace TORBENIX.Function
{
	public class BinaryReaderEventFormStarter
	{
        /// <summary>
        /// Toggles the window. It opens a new one when none exists, the last was disposed or it is
        /// hidden; otherwise it closes the visible one.
        /// </summary>
        public static void DebugWindow2()
        {
            if (BinaryReaderEventForm.last_window == null || BinaryReaderEventForm.last_window.IsDisposed || !BinaryReaderEventForm.last_window.Visible)
                BinaryReaderEventForm.ShowWindow();
            else
                BinaryReaderEventForm.last_window.Close();
        }
	}
}
