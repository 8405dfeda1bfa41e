using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace TORBENIX.Projects.DiskMenus
{
    /// <summary>
    /// A menu of the disc, stored as XML in the project folder.
    /// </summary>
    [Serializable]
    public class DiskMenu : ICloneable
    {
        public string BackgroundFile { get; set; }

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
        /// Called when the recordings change; the menu step lays out the highlights from the recordings.
        /// </summary>
        public static void InitMenuSceneHighlightMatrix()
        {
        }
    }

    public class MenuList : List<DiskMenu>
    {
        public MenuList() { }

        public MenuList(IEnumerable<DiskMenu> menus) : base(menus) { }
    }
}
