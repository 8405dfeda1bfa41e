using System;
using TORBENIX.Basics;
using TORBENIX.GuiBasics;
using TORBENIX.Projects;

namespace TORBENIX.Gui
{
    public partial class MainWindow
    {
        partial void OpenStartProject(ProjectPreferences preferences)
        {
            UcProjects.IsVisibleChanged += (sender, e) => UcProjects.VisibilityChanged(UcProjects.Visibility);
            ProjectActions.ProjectChanged += () => RefreshProjectBox(CreateDecision.PROJECT_STATUS_IS_NULL);

            ProjectManager.GetProjectList(true);
            if ((preferences.OpenLastProject || !preferences.EnableProjectMode) && !string.IsNullOrEmpty(preferences.LastProject))
            {
                try
                {
                    ProjectManager.Load(preferences.LastProject);
                    Session.Instance.GetGuiUControl().ChangeUControl(GuiUControl.UCNav.REC);
                }
                catch (Exception ex)
                {
                    Messages.logger.Info("Last project not opened: " + ex.Message);
                }
            }
            RefreshProjectBox(CreateDecision.PROJECT_STATUS_IS_NULL);
        }

        partial void SaveAutomatically()
        {
            if (ProjectManager.Current != null)
                ProjectManager.AutoSave();
        }

        /// <summary>
        /// The current-project box shows the open project, and is hidden while none is open; when
        /// the project changed, or none is open, the project list is loaded again.
        /// </summary>
        public void RefreshProjectBox(CreateDecision decision)
        {
            UcProjects.ProjectBoxDecision();
            if (ProjectManager.Current != null)
                ucProjectBoxCur.TB_projectTitle_extra.Text = " " + ProjectManager.Current.Name;
            if (decision == CreateDecision.PROJECT_STATUS_IS_NULL)
                UcProjects.projectListBox.RefreshProjectList();
        }

        /// <summary>
        /// Ends the opening of a project: the steps can be chosen again.
        /// </summary>
        public void EndProgressSimulate()
        {
            Session.Instance.GetGuiUControl().ReEnableNav();
        }

        /// <summary>
        /// Starts the work on the opened project, on the recordings step.
        /// </summary>
        public void IntelliStart()
        {
            Session.Instance.GetGuiUControl().ChangeUControl(GuiUControl.UCNav.REC);
        }
    }
}
