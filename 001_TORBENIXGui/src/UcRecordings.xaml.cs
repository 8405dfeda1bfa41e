using System;
using System.Windows.Controls;
using TORBENIX.AppLogic;
using TORBENIX.Projects;

namespace TORBENIX.Gui
{
    /// <summary>
    /// The recordings step of the main window: the recordings list, the definitions of the
    /// selected recording, and the preview (previewBox, the place of the preview player that
    /// comes with its own step).
    /// </summary>
    public partial class UcRecordings : UserControl
    {
        public UcRecordings()
        {
            InitializeComponent();
            Current.Main.Recordings.List = definitionsBox;
            recordingsList.ListBox.SelectionChanged += (sender, e) => ShowDefinitions();
        }

        /// <summary>
        /// The definitions of the recording selected; none while none is.
        /// </summary>
        private void ShowDefinitions()
        {
            if (AL.Init.ProjectGettingWorkedOn == null)
                definitionsBox.ClearDefinitionsList();
            definitionsBox.RefreshDefinitions();
            definitionsBox.ButtonBarRefresh();
        }

        /// <summary>
        /// Shows the open project's recordings and the definitions of the one selected.
        /// </summary>
        public void RefreshGui()
        {
            Dispatcher.Invoke((Action)(() =>
            {
                if (ProjectManager.Current == null)
                    return;
                recordingsList.RefreshRecList();
                definitionsBox.SwitchGuiPartsByCutMode();
                ShowDefinitions();
            }));
        }
    }
}
