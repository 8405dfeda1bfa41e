using System.IO;
using TORBENIX.Projects;

namespace TORBENIX.Conversion
{
    public static class FileEx
    {
        /// <summary>
        /// The output file of the track in the folder: the given name (else the recording's) with
        /// the extension of its export format, and a part number when given; null without a folder.
        /// </summary>
        public static string GetOutputFilename(VideoTrack track, string folder, string filename, int? part, string extension, string suffix)
        {
            if (folder == null)
                return null;
            string name = (string.IsNullOrEmpty(filename) ? track.FileNameWithoutExtension : filename) + (suffix ?? "")
                + (part > 1 ? "_" + part : "");
            return Path.Combine(folder, name + (extension ?? Extension(track.ExportFormat)));
        }

        public static string Extension(ExportFormats format)
        {
            if (format.HasFlag(ExportFormats.M2TS)) return ".m2ts";
            if (format.HasFlag(ExportFormats.DEMUX)) return ".m2v";
            if (format.HasFlag(ExportFormats.MPEG_PS)) return ".mpg";
            if (format.HasFlag(ExportFormats.MP4)) return ".mp4";
            return ".ts";
        }
    }

    public static class DirectoryEx
    {
        public static bool TryDirectoryCreate(string folder)
        {
            try
            {
                Directory.CreateDirectory(folder);
                return true;
            }
            catch (IOException)
            {
                return false;
            }
        }
    }

    public static class Consts
    {
        public const string TRACKING_DIR_NAME = "TRACKING";

        /// <summary>
        /// Frames shown at each cut of a preview, and the fewest frames a preview block takes.
        /// </summary>
        public const long PREVIEW_CUT_SHOW_FRAMES = 50;
        public const long MIN_FRAMES_BLOCK = 25;

        /// <summary>
        /// The video file of a disc menu that has none yet, and the colour of a menu button part
        /// that is not set.
        /// </summary>
        public const string newMenuProject = "NewMenuProject";
        public static readonly System.Windows.Media.Color colorRGBNull = System.Windows.Media.Color.FromArgb(0, 0, 0, 0);
    }
}
