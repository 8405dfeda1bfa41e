using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TORBENIX.Gui.Inputs
{
    /// <summary>
    /// Marks an input that was refused: a control marked has a red border until it is unmarked.
    /// </summary>
    public static class TextBoxEx
    {
        public static readonly DependencyProperty IsMarkedErrorProperty = DependencyProperty.RegisterAttached(
            "IsMarkedError", typeof(bool), typeof(TextBoxEx), new PropertyMetadata(false, OnIsMarkedErrorChanged));

        private static void OnIsMarkedErrorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            Control control = d as Control;
            if (control == null)
                return;
            if ((bool)e.NewValue)
                control.BorderBrush = Brushes.Red;
            else
                control.ClearValue(Control.BorderBrushProperty);
        }
    }
}
