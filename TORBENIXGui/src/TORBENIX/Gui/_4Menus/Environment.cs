using System.IO;
using System.Windows.Media;
using TORBENIX.Projects;
using TORBENIX.Projects.DiskMenus;
using TORBENIX.TS.AVFormats;

namespace TORBENIX.Gui._4Menus
{
    /// <summary>
    /// The program's environment as the menus step reads it: the template folders and files, and
    /// the settings of the menu editor, kept while the program runs (TORBENIXApp.Environment).
    /// </summary>
    public class Environment
    {
        public enum SystemType { PAL, NTSC }

        public const string Templates_XamlBackground_Title = "Title.xaml";
        public const string Templates_GraphicsFilter = "Graphics (*.png;*.jpg;*.bmp)|*.png;*.jpg;*.bmp";
        public const string Templates_MenusFilter = "Buttons (*.png)|*.png";

        public static string Templates_Files
        {
            get { return MenuStructure.TemplateFolder; }
        }

        /// <summary>
        /// The layout the menu preview draws the edited menu in.
        /// </summary>
        public static string Templates_UiPreview
        {
            get { return Path.Combine(Templates_Files, "Preview.xaml"); }
        }

        public static string Templates_XamlBackgrounds
        {
            get { return Path.Combine(Templates_Files, "Backgrounds"); }
        }

        public static string Projects
        {
            get { return ProjectManager.ProjectDirectory; }
        }

        /// <summary>
        /// The colour the buttons are tinted with, and whether they take the picker's instead.
        /// </summary>
        public Color menuButtonFillColor = Colors.White;
        public bool menuButtonColorize;

        public SystemType systemType = SystemType.PAL;
        public TVFormats.AspectRatio screenAspectRatioMode = TVFormats.AspectRatio.R_16_9;
        public TVFormats.AspectRatio displayAspectRatioMode = TVFormats.AspectRatio.R_16_9;

        /// <summary>
        /// Set when the menu list is to be made again.
        /// </summary>
        public bool RefreshMenuList;
    }
}
