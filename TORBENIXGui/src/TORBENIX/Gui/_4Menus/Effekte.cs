using System.Windows.Media;
using System.Windows.Media.Effects;

namespace TORBENIX.Gui._4Menus
{
    /// <summary>
    /// The effects of the menu editor's tiles.
    /// </summary>
    public static class Effekte
    {
        public static readonly Effect glow = new DropShadowEffect { Color = Colors.White, ShadowDepth = 0, BlurRadius = 12 };
    }
}
