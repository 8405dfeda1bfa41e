using System.IO;
using TORBENIX.Basics;
using TORBENIX.Projects;

namespace TORBENIX.Gui
{
    public partial class MainWindow
    {
        partial void OpenStartProject(ProjectPreferences preferences)
        {
            ProjectManager.GetProjectList(true);
            if ((preferences.OpenLastProject || !preferences.EnableProjectMode) && !string.IsNullOrEmpty(preferences.LastProject))
            {
                try
                {
                    ProjectManager.Load(preferences.LastProject);
                    Session.Instance.GetGuiUControl().ChangeUControl(GuiUControl.UCNav.REC);
                }
                catch (IOException ex)
                {
                    Messages.logger.Info("Last project not opened: " + ex.Message);
                }
            }
        }

        partial void SaveAutomatically()
        {
            if (ProjectManager.Current != null)
                ProjectManager.AutoSave();
        }
    }
}
