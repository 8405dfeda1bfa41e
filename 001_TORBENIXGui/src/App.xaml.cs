using System.Windows;
using TORBENIX.Basics;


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
        /// Shows the splash screen; the main window of StartupUri closes it once it is loaded.
        /// </summary>
        protected override void OnStartup(StartupEventArgs e)
        {
            new SplashScreen().Show();
            base.OnStartup(e);
        }
    }
}
