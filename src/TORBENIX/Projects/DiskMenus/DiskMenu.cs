using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using TORBENIX.Conversion;

namespace TORBENIX.Projects.DiskMenus
{
    /// <summary>
    /// What a menu's buttons lead to; an empty menu has none.
    /// </summary>
    public enum DiskMenuType { Empty = 0, Project, Recordings, Chapters, Audio }

    /// <summary>
    /// A menu of the disc, stored as XML in the project folder.
    /// </summary>
    [Serializable]
    public class DiskMenu : ICloneable
    {
        public DiskMenu()
        {
            VideoFile = Consts.newMenuProject;
            DefaultIn = DefaultOut = -1;
            MenuXaml = MenuTemplates.MenuXamlFile;
            OriginalFolder = MenuStructure.menuTemplates.Folder;
        }

        public DiskMenu(string menuName) : this()
        {
            MenuName = menuName;
        }

        public string BackgroundFile { get; set; }

        public string MenuName { get; set; }

        public DiskMenuType MenuType { get; set; }

        /// <summary>
        /// The video the menu belongs to: the recording of a chapter or audio menu, the first
        /// recording of a recordings menu; Consts.newMenuProject until it has one.
        /// </summary>
        public string VideoFile { get; set; }

        public bool PlayAll { get; set; }

        public bool isDiskMenu { get; set; }

        /// <summary>
        /// The button selected when the menu starts and when a title returns to it (-1: none).
        /// </summary>
        public int DefaultIn { get; set; }

        public int DefaultOut { get; set; }

        /// <summary>
        /// The number of selectable buttons.
        /// </summary>
        [XmlIgnore]
        public int ButtonCount
        {
            get { return Buttons.Count; }
        }

        /// <summary>
        /// The menu that starts first from this one: set on a project's menu (the VMGM menu).
        /// </summary>
        public MenuLink DefaultLink { get; set; }

        public List<MenuButton> Buttons { get; set; } = new List<MenuButton>();

        public MenuBackground Background { get; set; }

        /// <summary>
        /// The menu's layout: the file MenuXaml in the template folder OriginalFolder (ending with
        /// a separator).
        /// </summary>
        public string MenuXaml { get; set; }

        public string OriginalFolder { get; set; }

        public object Clone()
        {
            return MemberwiseClone();
        }

        public static DiskMenu Load(Stream stream)
        {
            return (DiskMenu)new XmlSerializer(typeof(DiskMenu)).Deserialize(stream);
        }

        public void Save(Stream stream)
        {
            new XmlSerializer(typeof(DiskMenu)).Serialize(stream, this);
        }

        /// <summary>
        /// The buttons of the menu, the first selected on start and on return.
        /// </summary>
        internal void SetButtons(List<MenuButton> buttons)
        {
            Buttons = buttons;
            DefaultIn = DefaultOut = buttons.Count > 0 ? 0 : -1;
        }

        /// <summary>
        /// Called when the recordings change: the menus of the open project take their links from
        /// the recordings again.
        /// </summary>
        public static void UpdateMenuLinks()
        {
            if (ProjectManager.Current != null)
                ProjectManager.Current.ProjectMenu.UpdateLinks();
        }
    }

    /// <summary>
    /// A link to a menu of the project, stored by the menu's name.
    /// </summary>
    [Serializable]
    public class MenuLink
    {
        public string MenuName { get; set; }

        [XmlIgnore]
        public DiskMenu Menu
        {
            get { return ProjectManager.Current == null ? null : ProjectManager.Current.DiskMenus.Find(m => m.MenuName == MenuName); }
        }
    }

    public class MenuList : List<DiskMenu>
    {
        public MenuList() { }

        public MenuList(IEnumerable<DiskMenu> menus) : base(menus) { }
    }
}
