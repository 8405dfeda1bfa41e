using System.IO;
using Microsoft.Win32;

namespace TORBENIX.GuiBasics
{
    public static class FilesHandling
    {
        /// <summary>
        /// Sets the dialog (a new one when null) to the folder, which is made when missing, with no
        /// file chosen and the pattern as its filter (all files without one).
        /// </summary>
        public static OpenFileDialog ResetOpenFileDialog(OpenFileDialog dialog, string folder, string pattern)
        {
            Directory.CreateDirectory(folder);
            dialog = dialog ?? new OpenFileDialog();
            dialog.InitialDirectory = folder;
            dialog.FileName = "";
            dialog.Filter = string.IsNullOrEmpty(pattern) ? "*.*|*.*" : pattern + "|" + pattern;
            return dialog;
        }

        /// <summary>
        /// Sets the dialog so and shows it: the files chosen (none when cancelled) and their folder.
        /// </summary>
        public static void ResetOpenFileDialog(OpenFileDialog dialog, string folder, string pattern, out string[] files, out string path)
        {
            dialog = ResetOpenFileDialog(dialog, folder, pattern);
            files = dialog.ShowDialog() == true ? dialog.FileNames : new string[0];
            path = files.Length > 0 ? Path.GetDirectoryName(files[0]) : folder;
        }
    }
}
