using System;
using System.IO;
using Languages;
using TORBENIX.AppLogic;
using TORBENIX.Projects;

namespace TORBENIX
{
    /// <summary>
    /// File and folder helpers of the project functions.
    /// </summary>
    public class IO
    {
        public static readonly IO Instance = new IO();

        /// <summary>
        /// Creates the folder if missing; false when that fails (reported when showError).
        /// </summary>
        public static bool CreateDirectory(string dir, bool showError = true)
        {
            try
            {
                Directory.CreateDirectory(dir);
                return true;
            }
            catch (Exception ex)
            {
                if (showError)
                    ProjectMessages.Add(ml.errProject.CreateFolder, ex);
                return false;
            }
        }

        /// <summary>
        /// Empties the folder.
        /// </summary>
        public static void DeleteAll(string dir)
        {
            var info = new DirectoryInfo(dir);
            foreach (var file in info.GetFiles())
                file.Delete();
            foreach (var sub in info.GetDirectories())
                sub.Delete(true);
        }

        /// <summary>
        /// Renames the file to the first NEW_FILENAME_LEN characters of its name.
        /// </summary>
        public string trimLongFileName(string filename)
        {
            string name = Path.GetFileNameWithoutExtension(filename).Substring(0, ProjectManager.NEW_FILENAME_LEN);
            return Rename(filename, name + Path.GetExtension(filename));
        }

        /// <summary>
        /// Gives a disc's "00000.TS" the name of its folder, so that recordings from several discs
        /// don't share one name.
        /// </summary>
        public string renameVCDName(string filename)
        {
            string folder = Path.GetFileName(Path.GetDirectoryName(Path.GetFullPath(filename)));
            return Rename(filename, folder + "_" + Path.GetFileName(filename));
        }

        private static string Rename(string filename, string newName)
        {
            string target = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(filename)), newName);
            File.Move(filename, target);
            return target;
        }
    }
}
