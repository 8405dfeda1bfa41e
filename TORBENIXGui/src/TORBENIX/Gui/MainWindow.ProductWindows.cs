/*
 * Opens the product manager, either through its register mode or as a window on the tab that the
 * chosen menu item names.
 */
using System.Windows;
using TORBENIX.Gui._0BaseGuis;

namespace TORBENIX.Gui
{
    public partial class MainWindow
    {
        partial void OpenProductManager(MenuItem item)
        {
            if (item == MenuItem.REGISTER)
            {
                ProductManagerWnd.RegisterModeShowDialog(0, "");
                return;
            }
            // Each of the four tabs is selected only when the item matches it.
            ProductManagerWnd wnd = new ProductManagerWnd();
            wnd.Owner = this;
            wnd.TI_studioUHD.IsSelected = item == MenuItem.MAN_HD3;
            wnd.TI_trueCover.IsSelected = item == MenuItem.MAN_TC;
            wnd.TI_recode.IsSelected = item == MenuItem.MAN_RECODE;
            wnd.TI_disc.IsSelected = item == MenuItem.MAN_DISC;
            wnd.Show();
        }
    }
}
