using System.Collections.Generic;

namespace TORBENIX.Projects
{
    /// <summary>
    /// What the GUI's session keeps of a project, and the project list copies: its name,
    /// description, version and titles, and the display data carried along as it is.
    /// </summary>
    public class ProjectSession
    {
        private readonly List<Title> titles = new List<Title>();

        public object CachingSession;
        public object ScreenSetting;
        public object IconAssignment_dialog;
        public object IconAssignment_menu;
        public object Content_orginal_menu_id_list;
        public object panel_category_array;
        public object image_category;
        public object Dot_images;
        public object CachedFolders;
        public string ProjectVersion;
        public string ProjectName;
        public string ProjectDescription;

        public virtual List<Title> Titles
        {
            get { return titles; }
        }

        /// <summary>
        /// Called once the titles are in. The session keeps no menu list of its own (a project's
        /// disc menus are its DiskMenus), so there is nothing to build.
        /// </summary>
        public void InitializeMenuList()
        {
        }
    }
}
