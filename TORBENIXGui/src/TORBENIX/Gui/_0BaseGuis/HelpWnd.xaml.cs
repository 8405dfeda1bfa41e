using System.Windows.Controls;

namespace TORBENIX.Gui._0BaseGuis
{
    /// <summary>
    /// The help panel of the main window.
    /// </summary>
    public partial class HelpWnd : UserControl
    {
        public HelpWnd()
        {
            InitializeComponent();
        }
    }
}
