using System.Collections.Generic;
using System.Reflection;
using TORBENIX.Function;
using TORBENIX.Projects;

namespace TORBENIX.Gui
{
    /// <summary>
    /// The program's session: the one main window, the one GuiUControl that drives its steps and
    /// the open project. A session of its own (Session(false)) keeps a project's data, as the
    /// project list's copies do.
    /// </summary>
    public class Session : ProjectSession
    {
        private static readonly Session instance = new Session(true);

        private readonly bool isProgramSession;

        public Session(bool isProgramSession)
        {
            this.isProgramSession = isProgramSession;
        }

        public static Session Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// The build number of the started program.
        /// </summary>
        public static int DEV_BuildNumber
        {
            get { return Assembly.GetEntryAssembly().GetName().Version.Build; }
        }

        public MainWindow MainWindow { get; set; }

        public GuiUControl GuiUControl { get; set; }

        /// <summary>
        /// The open project: ProjectManager's.
        /// </summary>
        public Project ActiveProject
        {
            get { return ProjectManager.Current; }
        }

        /// <summary>
        /// The program's session works on the titles of the open project.
        /// </summary>
        public override List<Title> Titles
        {
            get { return isProgramSession ? ActiveProject.Session.Titles : base.Titles; }
        }

        public Project CurrentProject
        {
            get { return ProjectManager.Current; }
        }

        /// <summary>
        /// The program's settings that the pages read.
        /// </summary>
        public ProgramSettings Settings { get; } = new ProgramSettings();

        public MainWindow GetMainWindow()
        {
            return MainWindow;
        }

        public GuiUControl GetGuiUControl()
        {
            return GuiUControl;
        }

        /// <summary>
        /// The program's version, from the started program.
        /// </summary>
        public string Version()
        {
            return Assembly.GetEntryAssembly().GetName().Version.ToString();
        }
    }

    /// <summary>
    /// The output folder of the preferences and the recode profiles.
    /// </summary>
    public class ProgramSettings
    {
        public string GetOutputFolder()
        {
            return TORBENIX.Conversion.Settings.OutputFolder;
        }

        public Dictionary<string, RecodeSettings> RecodeSettingsDict
        {
            get { return SettingsManagerRecode.RecodeSettingsDict; }
        }
    }
}
