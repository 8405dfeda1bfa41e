/*
 * Opens the support request window over the main window and waits until it closes.
 */
using TORBENIX.Gui._0BaseGuis;

namespace TORBENIX.Gui
{
    public partial class MainWindow
    {
        partial void OpenSupportRequest()
        {
            SupportRequestWnd wnd = new SupportRequestWnd();
            wnd.Owner = this;
            wnd.ShowDialog();
        }
    }
}
