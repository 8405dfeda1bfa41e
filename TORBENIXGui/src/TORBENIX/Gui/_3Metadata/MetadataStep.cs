using System.Linq;
using System.Windows;
using System.Windows.Input;
using TORBENIX.Basics;
using TORBENIX.TS.Authoring.Database;

namespace TORBENIX.Gui._3Metadata
{
    /// <summary>
    /// The hint at the mouse cursor over an element of the metadata step: where a click leads
    /// ("&lt;&lt;", "&gt;").
    /// </summary>
    public static class IMGmanager
    {
        private static FrameworkElement element;

        public static void catchMouseCursor(FrameworkElement target, string hint)
        {
            releaseMouseCursor();
            element = target;
            element.Cursor = Cursors.Hand;
            element.ToolTip = hint;
        }

        public static void releaseMouseCursor()
        {
            if (element == null)
                return;
            element.ClearValue(FrameworkElement.CursorProperty);
            element.ClearValue(FrameworkElement.ToolTipProperty);
            element = null;
        }
    }

    /// <summary>
    /// The layout of the metadata step in the program's settings.
    /// </summary>
    public static class MetadataLayout
    {
        /// <summary>
        /// Keeps the width of the recordings column, which the step takes again when it is made.
        /// </summary>
        public static void save_recordingColumnWidths()
        {
            var preferences = new ProgramPreferences();
            preferences.RecordingColumnWidth = Session.Instance.GetMainWindow().UcMetadata.Column1.ActualWidth;
            preferences.Save();
        }
    }

    /// <summary>
    /// The program's background work: RunningJob names a running job (BackgroundJobs), null
    /// while none runs.
    /// </summary>
    public static class bgWorker
    {
        public static string RunningJob
        {
            get { lock (BackgroundJobs.ActiveJobs) return BackgroundJobs.ActiveJobs.Keys.FirstOrDefault(); }
        }
    }
}
