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
        /// Refreshes the step; its recordings list is not in the build yet, so there is nothing to
        /// refresh so far.
        /// </summary>
        public void RefreshGui()
        {
        }
    }
}
