/*
 * Small helpers for the pages: a fixed-size progress bar, named brushes, the two-letter code of
 * the interface language, and reading the first number out of a value's text.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace TORBENIX.Gui
{
    /// <summary>
    /// A progress bar of a running step.
    /// </summary>
    public class PercentBar : ProgressBar
    {
        public PercentBar()
        {
            Width = 120;
            Height = 12;
        }

        public void SetPercent(int percent)
        {
            // ProgressBar keeps Value between Minimum and Maximum, 0 to 100 by default, so 150
            // shows as full.
            Value = percent;
        }
    }

    public static class OwnColors
    {
        public static readonly Brush BdOrange = Brushes.DarkOrange;
        public static readonly Brush DvdGreen = Brushes.ForestGreen;
    }

    public static class ResourceHelper
    {
        public static readonly Brush BaseWindowBackground = SystemColors.ControlBrush;
    }

    public static class InternationalHelper
    {
        public static string GetTwoLetterCultureName()
        {
            return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;
        }
    }

    public static class NumberExtension
    {
        /// <summary>
        /// The first number in the text of the value, e.g. 5.5 of "5.5 Mbit/s".
        /// </summary>
        public static T Number<T>(this object value)
        {
            // The text is formed and matched with the invariant culture, so a decimal point is
            // matched and a comma is not. Text with no digits gives an empty match, which
            // double.Parse throws on.
            string number = Regex.Match(Convert.ToString(value, CultureInfo.InvariantCulture), @"-?\d+(\.\d+)?").Value;
            // The value is parsed as a double first and then converted to T, so "5.5 Mbit/s" gives
            // 5.5 for double and 6 for int.
            return (T)Convert.ChangeType(double.Parse(number, CultureInfo.InvariantCulture), typeof(T), CultureInfo.InvariantCulture);
        }
    }
}
