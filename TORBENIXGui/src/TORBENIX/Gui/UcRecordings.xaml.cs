using System;
using System.Windows.Controls;
using TORBENIX.AppLogic;
using TORBENIX.Projects;

namespace TORBENIX.Gui
{
    /// <summary>
    /// The recordings step of the main window: the recordings list, the definitions of the
    /// selected recording, and the preview player (previewBox).
    /// </summary>
    public partial class UcRecordings : UserControl
    {
        public UcRecordings()
        {
            InitializeComponent();
            Current.Main.Recordings.List = definitionsBox;
            Current.Main.VideoPreviewer = previewBox;
            recordingsList.ListBox.SelectionChanged += (sender, e) => ShowDefinitions();
        }

        /// <summary>
        /// The recording selected in the preview, and its definitions; none while none is.
        /// </summary>
        private void ShowDefinitions()
        {
            previewBox.ShowRecording(Context.Recording);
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
