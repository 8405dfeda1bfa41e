using System.IO;
using TORBENIX.Projects.DiskMenus;

namespace TORBENIX.GuiBasics
{
    public static class Files
    {
        /// <summary>
        /// The full name of a file of the program's templates.
        /// </summary>
        public static string GetTemplateFullFileName(string file)
        {
            return Path.Combine(MenuStructure.TemplateFolder, file);
        }
    }
}
