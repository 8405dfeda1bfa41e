using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace TORBENIX.AppLogic._0Basics._3Collections
{
    /// <summary>
    /// The plain XML files of the program's settings.
    /// </summary>
    public static class VariousCollections
    {
        /// <summary>
        /// An XML text with the root rootId that holds one empty element per name, in that order.
        /// </summary>
        public static string Def_BuildSimpleXmlFile(string rootId, params string[] names)
        {
            return new XElement(rootId, names.Select(name => new XElement(name, ""))).ToString();
        }

        /// <summary>
        /// Fills the root's elements, in their order, with the values.
        /// </summary>
        public static string Def_FillSimpleXmlFile(string xml, string[] values)
        {
            XElement root = XElement.Parse(xml);
            XElement[] elements = root.Elements().ToArray();
            for (int i = 0; i < values.Length; i++)
                elements[i].Value = values[i];
            return root.ToString();
        }

        /// <summary>
        /// The ini file beside a settings file, which keeps the setting for the program's
        /// sub-processes.
        /// </summary>
        public static string Def_IniPathBeside(string path)
        {
            return Path.ChangeExtension(path, "ini");
        }
    }
}
