using System;
using System.Collections.Generic;
using TORBENIX.Basics;
using TORBENIX.Projects;

namespace TORBENIX.GuiBasics
{
    /// <summary>
    /// The GUI's project commands, over ProjectManager. The author is who gives a command, as
    /// the trace names it.
    /// </summary>
    public static class ProjectActions
    {
        /// <summary>
        /// The project types of the new-project box, and the frame rate each proposes for the
        /// project's recordings. Each is a file project, the kind the project list shows.
        /// </summary>
        private static readonly Dictionary<string, FramesPerSecond> Formats = new Dictionary<string, FramesPerSecond>
        {
            { "NTSC", FramesPerSecond.FPS_NTSC },
            { "HD1080x60i", FramesPerSecond.FPS_NTSC },
            { "HD1080x50i", FramesPerSecond.FPS_PAL }
        };

        /// <summary>
        /// The orders of the project list (by name, last change, creation), as the preferences
        /// store them.
        /// </summary>
        private static readonly string[] ListOrders = { "NameUp", "ModifyDateDown", "CreateDateDown" };

        public static string currentAuthor = Environment.UserName;

        /// <summary>
        /// Asks for the name a project is saved under; null or empty when cancelled.
        /// </summary>
        public static Func<string, string> AskProjectName = name => Dialog.AskText("Save project as", "Name of the project:", name);

        /// <summary>
        /// Raised once a project is created, saved under another name or closed.
        /// </summary>
        public static event Action ProjectChanged;

        public static void createProject(string type, string name)
        {
            ProjectManager.New(name, Project.ProjectType.File);
            FramesPerSecond format;
            if (Formats.TryGetValue(type, out format))
                FormatConfig.Instance.ProposedFormat = ProjectManager.Current.ProposedFormat = format;
            ProjectManager.Save();
            Opened(name);
            Changed();
        }

        public static List<Project> getProjects()
        {
            return ProjectManager.GetProjectList(true);
        }

        /// <summary>
        /// Opens the project; false when it does not load.
        /// </summary>
        public static bool enterProject(string name)
        {
            try
            {
                ProjectManager.Load(name);
            }
            catch (Exception ex)
            {
                Alerts.trace("Project '" + name + "' does not load: " + ex.Message);
                return false;
            }
            Opened(name);
            return true;
        }

        public static void deleteProject(string name)
        {
            ProjectManager.Delete(name);
        }

        public static void saveProject(string author)
        {
            Alerts.trace(author + " saves project '" + ProjectManager.Current.Name + "'");
            ProjectManager.Save();
        }

        public static void saveProjectAs(string author)
        {
            string name = AskProjectName(ProjectManager.Current.Name);
            if (string.IsNullOrEmpty(name))
                return;
            Alerts.trace(author + " saves project '" + ProjectManager.Current.Name + "' as '" + name + "'");
            ProjectManager.SaveAs(name);
            Opened(name);
            Changed();
        }

        /// <summary>
        /// Closes the open project, saved first when save is true.
        /// </summary>
        public static void closeProject(string author, bool save)
        {
            Alerts.trace(author + " closes project '" + ProjectManager.Current.Name + "'");
            if (save)
                ProjectManager.Save();
            ProjectManager.Close();
            Changed();
        }

        public static void setDescription(string author, string description)
        {
            Alerts.trace(author + " describes project '" + ProjectManager.Current.Name + "'");
            ProjectManager.Current.Description = description;
        }

        /// <summary>
        /// The order of the project list (the index of its OrderBy box), kept in the preferences.
        /// </summary>
        public static int ListOrder
        {
            get { return Math.Max(0, Array.IndexOf(ListOrders, new ProjectPreferences().ListOrder)); }
            set
            {
                ProjectPreferences preferences = new ProjectPreferences();
                preferences.ListOrder = ListOrders[value];
                preferences.Save();
            }
        }

        /// <summary>
        /// The project is open under the name: the start opens it again.
        /// </summary>
        private static void Opened(string name)
        {
            ProjectPreferences preferences = new ProjectPreferences();
            preferences.LastProject = name;
            preferences.Save();
        }

        private static void Changed()
        {
            if (ProjectChanged != null)
                ProjectChanged();
        }
    }
}
