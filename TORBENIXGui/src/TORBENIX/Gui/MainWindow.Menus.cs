using System.IO;
using System.Linq;
using TORBENIX.Projects;
using TORBENIX.Projects.DiskMenus;

namespace TORBENIX.Gui
{
    public partial class MainWindow
    {
        public readonly SideButtonPanel sideButtonPanel = new SideButtonPanel();

        public void UpdateMenuList(bool suppressPreviewRefresh)
        {
            ucMenus.menusList.RefreshMenuList(suppressPreviewRefresh);
        }

        public void UpdateDetails()
        {
            ucMenus.details.Refresh();
        }

        /// <summary>
        /// The menu editor shows the edited menu again: its buttons, backgrounds and template, the
        /// details of the chosen button and the preview.
        /// </summary>
        public void UpdateAllAndRefreshPreview()
        {
            MenuStructure.UpdateMenuTemplates();
            MenuStructure.UpdateMenuButtons();
            MenuStructure.UpdateMenuBackgrounds();
            ucMenus.details.Refresh();
            ucMenus.preview.RefreshMenuPreview();
        }

        /// <summary>
        /// Adds the dropped files, and the files of dropped folders, to the open project as
        /// recordings; the menus take their links from the recordings again.
        /// </summary>
        public void DropFileAndFolder(string[] paths)
        {
            string[] files = paths.SelectMany(p => Directory.Exists(p) ? Directory.GetFiles(p) : new[] { p }).ToArray();
            if (ProjectManager.Current == null || files.Length == 0)
                return;
            ProjectManager.AddVideoTracks(files);
            DiskMenu.UpdateMenuLinks();
            UpdateMenuList(false);
        }
    }

    /// <summary>
    /// The side panel of the larger program, which the main window does not hold: it keeps the
    /// component chosen.
    /// </summary>
    public class SideButtonPanel
    {
        public int SelectedComponent { get; private set; }

        public void SelectComponent(int component)
        {
            SelectedComponent = component;
        }
    }
}
