/*
 * Turns a Rect into a margin that offsets an element by the rect's left and top; converting back
 * yields no value.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace TORBENIX.Gui
{
	public class CaptionButtonRectToMarginConverter : IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// The value must be a boxed Rect; anything else throws.
			Rect displayRect = (Rect)value;
			return new Thickness(displayRect.Left, displayRect.Top, 0, 0);
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return DependencyProperty.UnsetValue;
		}
	}
}
