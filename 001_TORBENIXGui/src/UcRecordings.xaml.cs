using System.Windows.Controls;

namespace TORBENIX.Gui
{
    /// <summary>
    /// The recordings step of the main window.
    /// </summary>
    public partial class UcRecordings : UserControl
    {
        public UcRecordings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The step's recordings list. Its view (_2Recordings/_RecordingsList) is not in the build
        /// yet; until it is, a new selection in the list changes nothing.
        /// </summary>
        public readonly PendingRecordingsList recordingsList = new PendingRecordingsList();

        public class PendingRecordingsList
        {
            public void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
            }
        }

        /// <summary>
        /// Refreshes the step; its recordings list is not in the build yet, so there is nothing to
        /// refresh so far.
        /// </summary>
        public void RefreshGui()
        {
        }
    }
}
