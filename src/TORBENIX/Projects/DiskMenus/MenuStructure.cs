using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Markup;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;

namespace TORBENIX.Projects.DiskMenus
{
    /// <summary>
    /// The menu being edited as the menu editor shows it: its buttons with their pictures and the
    /// one chosen, the backgrounds loaded from files and the templates of the program's folder
    /// Gui/Templates.
    /// </summary>
    public static class MenuStructure
    {
        public static readonly string TemplateFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Gui", "Templates");

        public static MenuButtons menuButtons = new MenuButtons();
        public static MenuBackgrounds menuBackgrounds = new MenuBackgrounds();
        public static MenuTemplates menuTemplates = new MenuTemplates();

        internal static DiskMenu CurrentMenu
        {
            get { return ProjectManager.Current == null ? null : ProjectManager.Current.ProjectMenu.CurrentMenu; }
        }

        public static MenuBackground LoadBackground(string file, string title)
        {
            return LoadBackground(file, new List<string>(), title, true);
        }

        /// <summary>
        /// Loads the backgrounds of the file: the images of a XAML resource dictionary under their
        /// keys, or the image file under its name; their titles are added to titles. Returns the
        /// one of the title (without a title the first), which becomes the edited menu's background
        /// when setCurrent; null when the file holds none.
        /// </summary>
        public static MenuBackground LoadBackground(string file, List<string> titles, string title, bool setCurrent)
        {
            var loaded = new List<MenuBackground>();
            try
            {
                if (Path.GetExtension(file).ToLower() != ".xaml")
                    loaded.Add(new MenuBackground { Title = Path.GetFileNameWithoutExtension(file), Background = new BitmapImage(new Uri(Path.GetFullPath(file))) });
                else
                    using (var stream = File.OpenRead(file))
                        foreach (DictionaryEntry entry in (ResourceDictionary)XamlReader.Load(stream, new ParserContext { BaseUri = new Uri(Path.GetFullPath(file)) }))
                            if (entry.Value is BitmapImage)
                                loaded.Add(new MenuBackground { Title = entry.Key.ToString(), Background = (BitmapImage)entry.Value });
            }
            catch (Exception)
            {
                return null;
            }
            foreach (MenuBackground background in loaded)
            {
                menuBackgrounds.Backgrounds.RemoveAll(b => b.Title == background.Title);
                menuBackgrounds.Backgrounds.Add(background);
                titles.Add(background.Title);
            }
            MenuBackground result = loaded.FirstOrDefault(b => string.IsNullOrEmpty(title) || b.Title == title);
            if (result != null && setCurrent && CurrentMenu != null)
            {
                CurrentMenu.Background = result;
                CurrentMenu.BackgroundFile = file;
            }
            return result;
        }

        /// <summary>
        /// The edited menu's layout: the standard template's when its own is gone.
        /// </summary>
        public static void UpdateMenuTemplates()
        {
            DiskMenu menu = CurrentMenu;
            if (menu != null && (menu.OriginalFolder == null || menu.MenuXaml == null || !File.Exists(Path.Combine(menu.OriginalFolder, menu.MenuXaml))))
            {
                menu.OriginalFolder = menuTemplates.Folder;
                menu.MenuXaml = MenuTemplates.MenuXamlFile;
            }
        }

        /// <summary>
        /// The buttons of the edited menu, with their pictures.
        /// </summary>
        public static void UpdateMenuButtons()
        {
            menuButtons.Buttons = CurrentMenu == null ? new List<MenuButton>() : CurrentMenu.Buttons;
            if (!menuButtons.Buttons.Contains(menuButtons.CurrentButton))
                menuButtons.CurrentButton = null;
            foreach (MenuButton button in menuButtons.Buttons)
                button.UpdateGraphics();
        }

        /// <summary>
        /// The pictures of the buttons made from these image files.
        /// </summary>
        public static void UpdateMenuButtons(string[] files)
        {
            foreach (MenuButton button in menuButtons.Buttons.Where(b => files.Contains(b.ImageFile)))
                button.UpdateGraphics();
        }

        /// <summary>
        /// The edited menu's background image: a loaded one of its title, else the one of its file.
        /// </summary>
        public static void UpdateMenuBackgrounds()
        {
            DiskMenu menu = CurrentMenu;
            if (menu == null || menu.Background == null || menu.Background.Background != null)
                return;
            MenuBackground loaded = menuBackgrounds[menu.Background.Title];
            if (loaded == null && menu.BackgroundFile != null && File.Exists(menu.BackgroundFile))
                loaded = LoadBackground(menu.BackgroundFile, new List<string>(), menu.Background.Title, false);
            if (loaded != null)
                menu.Background = loaded;
        }
    }

    public class MenuButtons
    {
        public List<MenuButton> Buttons { get; set; } = new List<MenuButton>();

        public MenuButton CurrentButton { get; set; }

        /// <summary>
        /// A button for each image file, added to the edited menu after its buttons (append) or
        /// in their place; null when there is no menu or no file.
        /// </summary>
        public List<MenuButton> Load(string[] files, bool append)
        {
            DiskMenu menu = MenuStructure.CurrentMenu;
            List<MenuButton> loaded = files.Where(File.Exists).Select(f => new MenuButton { ImageFile = f }).ToList();
            if (menu == null || loaded.Count == 0)
                return null;
            menu.SetButtons((append ? menu.Buttons : new List<MenuButton>()).Concat(loaded).ToList());
            Buttons = menu.Buttons;
            return loaded;
        }

        /// <summary>
        /// Removes the chosen button from the edited menu.
        /// </summary>
        public void DeleteCurrentButton()
        {
            DiskMenu menu = MenuStructure.CurrentMenu;
            if (menu == null || CurrentButton == null)
                return;
            menu.SetButtons(menu.Buttons.Where(b => b != CurrentButton).ToList());
            Buttons = menu.Buttons;
            CurrentButton = null;
        }
    }

    /// <summary>
    /// A background of a menu: its image, which is not stored, under its title.
    /// </summary>
    [Serializable]
    public class MenuBackground
    {
        private object background;

        public string Title { get; set; }

        [XmlIgnore]
        public BitmapImage Background
        {
            get { return (BitmapImage)background; }
            set { background = value; }
        }
    }

    public class MenuBackgrounds
    {
        public List<MenuBackground> Backgrounds { get; } = new List<MenuBackground>();

        public MenuBackground this[string title]
        {
            get { return Backgrounds.FirstOrDefault(b => b.Title == title); }
        }
    }

    public class MenuTemplates
    {
        public const string MenuXamlFile = "Menu.pal.xaml";

        /// <summary>
        /// Whether the menu preview draws the texts of the buttons.
        /// </summary>
        public bool DrawText { get; set; } = true;

        /// <summary>
        /// The template new menus are made from (ending with a separator).
        /// </summary>
        public string Folder { get; set; } = Path.Combine(MenuStructure.TemplateFolder, "Menus", "Standard") + Path.DirectorySeparatorChar;
    }
}
