/*
 * Gives each of four display roles a fixed WPF system brush; these are shared, frozen instances,
 * so callers can use but not change them.
 */
using System.Windows.Media;

namespace TORBENIX.AppLogic._0Basics._4Various
{
    /// <summary>
    /// The brushes of the program's colour scheme.
    /// </summary>
    public static class ColorAppearance
    {
        public static Brush DefaultBrush { get { return Brushes.Black; } }
        public static Brush AccentBrush { get { return Brushes.SteelBlue; } }
        public static Brush HighlightBrush { get { return Brushes.Blue; } }
        public static Brush WarningBrush { get { return Brushes.Red; } }
    }
}
