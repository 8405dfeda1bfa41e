using System.Windows;

namespace TORBENIX.Projects
{
    /// <summary>
    /// The main window's status bar, which the program's parts write to: its text, whether it
    /// shows a running progress, and whether it is shown.
    /// </summary>
    public class StatusBar
    {
        public string Text { get; set; }
        public bool IsEnableAnimatedProgress { get; set; }
        public Visibility Visibility { get; set; }
    }
}
