// Stand-in for the WPF toolkit's ColorPicker (Xceed.Wpf.Toolkit), which no package here serves:
// it keeps the selected colour, shows it as a swatch and tells of its change; the toolkit's
// drop-down of colours is not rebuilt (the menu editor picks colours from its spectrum).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
    public class ColorPicker : ContentControl
    {
        public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register("SelectedColor", typeof(Color), typeof(ColorPicker),
            new FrameworkPropertyMetadata(Colors.Black, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ColorPicker)d).OnSelectedColorChanged((Color)e.OldValue, (Color)e.NewValue)));

        public static readonly RoutedEvent SelectedColorChangedEvent = EventManager.RegisterRoutedEvent("SelectedColorChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<Color>), typeof(ColorPicker));

        private readonly Border swatch = new Border { MinWidth = 40, MinHeight = 20, Background = Brushes.Black };

        public ColorPicker()
        {
            Focusable = true;
            Content = swatch;
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            Focus();
            base.OnMouseLeftButtonDown(e);
        }

        public Color SelectedColor
        {
            get { return (Color)GetValue(SelectedColorProperty); }
            set { SetValue(SelectedColorProperty, value); }
        }

        public event RoutedPropertyChangedEventHandler<Color> SelectedColorChanged
        {
            add { AddHandler(SelectedColorChangedEvent, value); }
            remove { RemoveHandler(SelectedColorChangedEvent, value); }
        }

        private void OnSelectedColorChanged(Color oldColor, Color newColor)
        {
            swatch.Background = new SolidColorBrush(newColor);
            RaiseEvent(new RoutedPropertyChangedEventArgs<Color>(oldColor, newColor, SelectedColorChangedEvent));
        }
    }
}
