using System.Windows;
using TORBENIX.AppLogic._0Basics._4Various;
using TORBENIX.AppLogic._1ApplicationFramework;
using TORBENIX.Basics;
using TORBENIX.Projects;


namespace TORBENIX.Gui
{
    public partial class App : Application
    {
        /// <summary>
        /// Left empty; the generated Main calls InitializeComponent after construction.
        /// </summary>
        public App()
        {
        }

        /// <summary>
        /// The open project (ProjectManager's) and the program's environment, as the menus step
        /// reads them.
        /// </summary>
        public static Project Project
        {
            get { return ProjectManager.Current; }
        }

        public static _4Menus.Environment Environment { get; } = new _4Menus.Environment();

        /// <summary>
        /// The texts of the program's language by table and number (the table 'c' of the steps).
        /// </summary>
        public static class language
        {
            public static class Strings
            {
                public static string get(char table, int number)
                {
                    return lg.DicGetString(table.ToString() + number);
                }
            }
        }

        /// <summary>
        /// Sets the proxy of the program's web requests and shows the splash screen; the main
        /// window of StartupUri closes it once it is loaded.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            ProxyConfiguration.UseForWebRequests(TMStorage.TorleraProxyConfigPathAndFileName);
            new SplashScreen().Show();
            base.OnStartup(e);
        }
    }
}
