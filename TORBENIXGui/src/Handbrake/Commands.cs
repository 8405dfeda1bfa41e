using TORBENIX.GuiBasics;

namespace Handbrake
{
    /// <summary>
    /// The commands of the recode preview.
    /// </summary>
    public static class Commands
    {
        public static readonly ExtRoutedCommand PreviewCrop = new ExtRoutedCommand("PreviewCrop", typeof(Commands));
    }
}
