using System.Windows;
using System.Windows.Controls;

namespace TORBENIX.Gui._4Menus
{
    /// <summary>
    /// Shown in the template palette instead of the buttons while the menus hide them.
    /// </summary>
    public class ShowInfoInfo : UserControl
    {
        public ShowInfoInfo()
        {
            Content = new TextBlock { Text = "The buttons are hidden in the menus.", TextWrapping = TextWrapping.Wrap, Margin = new Thickness(5) };
        }
    }
}
