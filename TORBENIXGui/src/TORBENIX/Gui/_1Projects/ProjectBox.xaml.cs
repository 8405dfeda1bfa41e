/*
 * Form for creating a new project from a name and a video type, plus a check box that stores the
 * project-mode preference. NewProject checks the name, maps the selected type index to a type
 * string and calls ProjectActions.createProject. An invalid name gets a dialog instead. When the
 * box becomes visible, it reloads the preference and focuses the name field.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TORBENIX.GuiBasics;
using TORBENIX.Projects;

namespace TORBENIX.Gui._1Projects
{
    /// <summary>
    /// Interaction logic for ProjectBox.xaml
    /// </summary>
    public partial class ProjectBox : UserControl
    {
        public ProjectBox()
        {
            InitializeComponent();
        }

        #region NEW PROJECTS

        public void NewProject()
        {
            // The name must be non-empty and not the default "MyProject"; either one fails to the
            // invalid-data dialog.
            if (NewProjectName.Text != "MyProject" && NewProjectName.Text != "")
            {
                // Index 1 gives "HD1080x60i", 2 gives "HD1080x50i", -1 (nothing selected) gives
                // "NULL", and 0 or any other index gives "NTSC".
                string selectedProjectType = this.NewProjectType.SelectedIndex == 1 ? "HD1080x60i" : (this.NewProjectType.SelectedIndex == 2 ? "HD1080x50i" : (this.NewProjectType.SelectedIndex == -1 ? "NULL" : "NTSC"));
                string inputProjectName = this.NewProjectName.Text;
                try
                {
                    ProjectActions.createProject(selectedProjectType, inputProjectName);
                }
                catch (Exception ex)
                {
                    // A failed create is told with its reason.
                    UserMsg.ShowError(ex.Message);
                }

            }
            else
            {
                // The project list is disabled while the dialog is open and enabled again after
                // it.
                Session.Instance.GetMainWindow().UcProjects.projectListBox.IsEnabled = false;
                Dialog.Show(Dialog.DialogType.INVALID_DATA);
                Session.Instance.GetMainWindow().UcProjects.projectListBox.IsEnabled = true;
            }
        }

        private void ButtonNewProject_Click(Object sender, RoutedEventArgs e)
        {
            NewProject();
        }

        private void NewProjectName_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter runs the same name checks first, so an invalid name on Enter does nothing and
            // no dialog appears. The call goes through the main window's projectBox instance.
            if ((e.Key == Key.Enter) & (NewProjectName.Text != "MyProject") & (NewProjectName.Text != ""))
            {
                Session.Instance.GetMainWindow().UcProjects.projectBox.NewProject();
            }
        }

        private void CB_disableProjectMgr_Checked(object sender, RoutedEventArgs e)
        {
            // The box stores the project mode; checking it hides the project-mode button,
            // unchecking shows it again.
            GlobalPublics.DontShowMainOnProject = CB_disableProjectMgr.IsChecked == true;
            if (CB_disableProjectMgr.IsChecked == true)
                Session.Instance.GetMainWindow().UcProjects.BTN_EnableProjectMode.Visibility = System.Windows.Visibility.Hidden;
            else
                Session.Instance.GetMainWindow().UcProjects.BTN_EnableProjectMode.Visibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Checks and Fills in Data as needed
        /// </summary>
        private void UserControl_IsVisibleChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {

            //Has UcProject just been activated?
            if ((bool)e.NewValue && e.Property == UserControl.IsVisibleProperty)
            {
                // On each show, the check box is set from the stored preference, so it reflects
                // any change made elsewhere.
                CB_disableProjectMgr.IsChecked = GlobalPublics.DontShowMainOnProject;
                this.NewProjectName.Focus();
                // The name is focused and fully selected, so typing replaces it.
                this.NewProjectName.SelectAll();
            }
        }
    }
    #endregion
}
