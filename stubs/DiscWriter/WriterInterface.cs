// Stands in for the disc writers of the burning engine: the writers are the folders the program
// is given (its setting DiscWriters), each one a writer with its disc; writing a disc copies
// what would be burned into the writer's folder, erasing the disc empties the folder.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace StandIns.DiscWriter
{
    public static class WriterInterface
    {
        public static List<WriterBase> GetWriters(IEnumerable<string> folders)
        {
            return folders.Where(f => f.Trim().Length > 0).Select(f => new WriterBase { Letter = f.Trim() }).ToList();
        }

        /// <summary>
        /// A disc writer, by its drive letter: here its folder.
        /// </summary>
        public class WriterBase
        {
            public string Letter { get; set; }

            /// <summary>
            /// Burns the files of the folder onto the disc.
            /// </summary>
            public void Write(string folder)
            {
                folder = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(Letter);
                foreach (string entry in Directory.GetDirectories(folder, "*", SearchOption.AllDirectories))
                    Directory.CreateDirectory(Path.Combine(Letter, entry.Substring(folder.Length)));
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                    File.Copy(file, Path.Combine(Letter, file.Substring(folder.Length)), true);
            }

            /// <summary>
            /// Erases the disc: quickly, or fully, which here is the same.
            /// </summary>
            public void Erase(bool total)
            {
                Directory.CreateDirectory(Letter);
                foreach (string folder in Directory.GetDirectories(Letter))
                    Directory.Delete(folder, true);
                foreach (string file in Directory.GetFiles(Letter))
                    File.Delete(file);
            }
        }
    }
}
