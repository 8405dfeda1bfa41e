using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using StandIns.DiscWriter;
using TORBENIX.Basics;
using TORBENIX.Projects;

namespace TORBENIX.Authoring
{
    /// <summary>
    /// What the disc exports share: the sizes of discs, the disc writers, the programs that make
    /// the disc (dvdauthor, spumux, genisoimage, xorriso) and the disc's way into the output
    /// folder, an ISO image and the writer.
    /// </summary>
    public static class DiskUtil
    {
        /// <summary>
        /// The sizes in MB that an export can be compressed to: a DVD, a double-layer DVD, 2 GB,
        /// a CD; the last, 0, is none.
        /// </summary>
        public static readonly int[] CompressSizesMb = { 4450, 8100, 2000, 700, 0 };

        public static class DVDSize
        {
            /// <summary>
            /// Bytes of a single-layer DVD.
            /// </summary>
            public const ulong TotalSizeDvd4700 = 4700000000;
        }

        /// <summary>
        /// The disc writers of the setting DiscWriters.
        /// </summary>
        public static List<WriterInterface.WriterBase> Writers
        {
            get { return WriterInterface.GetWriters(new ProgramPreferences().DiscWriters.Split(';')); }
        }

        /// <summary>
        /// The writer chosen on the export page, which the Blu-ray and DVD exports write to.
        /// </summary>
        public static WriterInterface.WriterBase Writer { get; set; }

        internal static WriterInterface.WriterBase GetWriter(string letter)
        {
            if (string.IsNullOrEmpty(letter))
                throw new ApplicationException("No disc writer is selected.");
            return new WriterInterface.WriterBase { Letter = letter };
        }

        /// <summary>
        /// Runs the program, with the input file as its standard input and its standard output
        /// written to the output file when given; throws with its last message when it fails.
        /// </summary>
        internal static void Run(string program, string arguments, string input = null, string output = null)
        {
            var info = new ProcessStartInfo(program, arguments)
            {
                UseShellExecute = false,
                RedirectStandardError = true,
                RedirectStandardInput = input != null,
                RedirectStandardOutput = output != null,
                CreateNoWindow = true
            };
            using (var process = Process.Start(info))
            {
                Task<string> errors = process.StandardError.ReadToEndAsync();
                Task copy = Task.Run(() =>
                {
                    if (output != null)
                        using (var target = File.Create(output))
                            process.StandardOutput.BaseStream.CopyTo(target);
                });
                if (input != null)
                {
                    try
                    {
                        using (var source = File.OpenRead(input))
                            source.CopyTo(process.StandardInput.BaseStream);
                        process.StandardInput.Close();
                    }
                    catch (IOException)
                    {
                        // the program stopped reading its input: its exit code and error tell why
                    }
                }
                copy.Wait();
                process.WaitForExit();
                if (process.ExitCode != 0)
                    throw new ApplicationException(program + ": " + errors.Result.Trim().Split('\n').Last().Trim());
            }
        }

        /// <summary>
        /// An ISO image of the folder (of a DVD-Video disc when dvdVideo).
        /// </summary>
        public static void MakeIso(string folder, string iso, bool dvdVideo)
        {
            string label = Regex.Replace(Path.GetFileNameWithoutExtension(iso).ToUpperInvariant(), "[^A-Z0-9_]", "_");
            Run("genisoimage", string.Format("-quiet {0} -R -J -V \"{1}\" -o \"{2}\" \"{3}\"",
                dvdVideo ? "-dvd-video" : "-udf", label.Substring(0, Math.Min(32, label.Length)), iso, folder));
        }

        /// <summary>
        /// The files of the ISO image into the folder.
        /// </summary>
        internal static void ExtractIso(string iso, string folder)
        {
            Directory.CreateDirectory(folder);
            Run("xorriso", string.Format("-osirrox on -indev \"{0}\" -extract / \"{1}\"", iso, folder));
        }

        /// <summary>
        /// The disc made in the folder goes into the output folder under the project's name (a
        /// name that no folder or image there has yet), as an ISO image beside it when iso, and
        /// onto the chosen writer's disc when write.
        /// </summary>
        internal static void Finish(string disc, string outputFolder, bool iso, bool write, bool dvdVideo)
        {
            WriterInterface.WriterBase writer = write ? GetWriter(Writer == null ? null : Writer.Letter) : null;
            string name = Path.Combine(outputFolder, ProjectManager.Current.Name);
            for (int n = 2; Directory.Exists(name) || File.Exists(name + ".iso"); n++)
                name = Path.Combine(outputFolder, ProjectManager.Current.Name + "_" + n);
            Microsoft.VisualBasic.FileIO.FileSystem.MoveDirectory(disc, name);
            if (iso)
                MakeIso(name, name + ".iso", dvdVideo);
            if (writer != null)
                writer.Write(name);
        }
    }

    /// <summary>
    /// A disc export's data rate, for its size estimate.
    /// </summary>
    public class DiskExportOption
    {
        public double TotalBandwidthKbs { get; set; }
    }
}
