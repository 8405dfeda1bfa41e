using System.Windows;

namespace TORBENIX.Projects
{
    /// <summary>
    /// The status bar of the larger program, which the program's parts write to: it keeps its
    /// text, whether it shows a running progress, and whether it is shown; the main window here
    /// shows none.
    /// </summary>
    public class StatusBar
    {
        public string Text { get; set; }
        public bool IsEnableAnimatedProgress { get; set; }
        public Visibility Visibility { get; set; }
    }
}
