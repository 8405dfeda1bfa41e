using System.Reflection;

namespace TORBENIX.Gui
{
    /// <summary>
    /// The program's session: the one main window and the one GuiUControl that drives its steps.
    /// </summary>
    public class Session
    {
        private static readonly Session instance = new Session();

        public static Session Instance
        {
            get { return instance; }
        }

        public MainWindow MainWindow { get; set; }

        public GuiUControl GuiUControl { get; set; }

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
}
