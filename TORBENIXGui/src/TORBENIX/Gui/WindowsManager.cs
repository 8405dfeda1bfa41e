using TORBENIX.Gui._2Recordings;

namespace TORBENIX.Gui
{
    /// <summary>
    /// The program's windows, as the recordings list reaches them.
    /// </summary>
    public static class WindowsManager
    {
        /// <summary>
        /// The recordings list of the main window's recordings step; null before the window is up.
        /// </summary>
        public static RecordingsList RecordingsListUC
        {
            get
            {
                MainWindow window = Session.Instance.GetMainWindow();
                return window == null ? null : window.UcRecordings.recordingsList;
            }
        }
    }
}
