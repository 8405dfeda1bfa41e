using System.IO;
using System.Linq;
using StandIns.BluRay;
using TORBENIX.Conversion;
using TORBENIX.Function;
using TORBENIX.Projects;
using ExportType = TORBENIX.Basics.Util.ExportType;

namespace TORBENIX.Authoring
{
    // The disc exports of the export page (Blu-ray, DVD, rewritable discs), in the form that the
    // page passes them. A disc is made in the export's work folder: the first step of an export
    // prepares it, the last puts it into the output folder, makes its ISO image and writes it.

    public class BDOnDiskExportSettings : ExportSettings
    {
        public BDOnDiskExportSettings(bool iso, bool write, bool onDisk, bool compress)
        {
            Iso = iso;
            Write = write;
            OnDisk = onDisk;
            Compress = compress;
            CompressSize = compress ? DiskUtil.CompressSizesMb[0] : 0;
            InfoText = "Blu-ray";
        }

        public bool OnDisk { get; private set; }
        public bool Compress { get; private set; }

        /// <summary>
        /// Prepares: the recordings cut into M2TS streams (compressed to a DVD when compress), laid
        /// out as a Blu-ray disc. On disc: the disc into the output folder, its image, the writer.
        /// </summary>
        internal override void Run(DiskBurner burner, string outputFolder)
        {
            string disc = Path.Combine(burner.WorkFolder, "disc");
            if (OnDisk)
            {
                DiskUtil.Finish(disc, outputFolder, Iso, Write, false);
                return;
            }
            string streams = Path.Combine(burner.WorkFolder, "streams");
            var tracks = burner.Cut(this, new FunctionCutM2ts(), ExportFormats.M2TS, streams, false, null, (object)null);
            BluRayAuthor.Author(tracks.SelectMany(t => t.OutputFiles).Select(f => Path.Combine(streams, Path.GetFileName(f))).ToList(), disc);
        }
    }

    public class DvdOnDiskExportSettings : ExportSettings
    {
        public DvdOnDiskExportSettings(bool iso, bool write, bool burnOnDisk, bool trueCover, int compressSize, RecodeProfileSetting recode, bool isFinal, ExportType type)
        {
            Iso = iso;
            Write = write;
            BurnOnDisk = burnOnDisk;
            TrueCover = trueCover;
            CompressSize = compressSize;
            Recode = recode;
            IsFinal = isFinal;
            Type = type;
            InfoText = "DVD";
        }

        public bool BurnOnDisk { get; private set; }
        public bool TrueCover { get; private set; }
        public RecodeProfileSetting Recode { get; private set; }
        public ExportType Type { get; private set; }

        /// <summary>
        /// Prepares: the recordings as MPEG-PS titles, recoded first to MPEG-2 with the profile, compressed
        /// to the size. Burn on disc: dvdauthor makes the DVD of the titles and the menus (none
        /// with TrueCover), which goes into the output folder, its image and onto the writer.
        /// </summary>
        internal override void Run(DiskBurner burner, string outputFolder)
        {
            string titles = Path.Combine(burner.WorkFolder, "titles");
            if (BurnOnDisk)
            {
                string disc = Path.Combine(burner.WorkFolder, "disc");
                DvdAuthoring.Author(ProjectManager.Current, titles, TrueCover ? null : Path.Combine(burner.WorkFolder, "menus"), disc);
                DiskUtil.Finish(disc, outputFolder, Iso, Write, true);
                return;
            }
            var tracks = Recode == null ? burner.Cut(this, new FunctionCutMpegPs(), ExportFormats.MPEG_PS, titles, false, null)
                : burner.Cut(this, new FunctionRecode(), ExportFormats.TS, titles, true, null, Recode, FunctionRecode.CODEC_MPEG2);
            for (int i = 0; i < tracks.Count; i++)
            {
                string title = Path.Combine(titles, Path.GetFileName(tracks[i].VideoFilename));
                if (Recode != null)
                    new MuxMpeg_FFmpeg(new[] { title }.ToList(), DvdAuthoring.Title(titles, i), null, 1, 1);
                else
                    File.Move(title, DvdAuthoring.Title(titles, i));
            }
        }
    }

    public class RewriteExportSettings : ExportSettings
    {
        public RewriteExportSettings(string source, string driveLetter, bool write, bool erase, bool iso, bool eraseTotal = false)
        {
            Source = source;
            DriveLetter = driveLetter;
            Write = write;
            Erase = erase;
            Iso = iso;
            EraseTotal = eraseTotal;
            InfoText = "Rewritable disc";
        }

        public string Source { get; private set; }
        public string DriveLetter { get; private set; }
        public bool Erase { get; private set; }
        public bool EraseTotal { get; private set; }

        internal override bool UsesRecordings
        {
            get { return false; }
        }

        /// <summary>
        /// Erases the writer's disc (fully with EraseTotal), also before an ISO image is written
        /// onto it; else writes the source folder, or the image read by the Burn step, onto it.
        /// </summary>
        internal override void Run(DiskBurner burner, string outputFolder)
        {
            var writer = DiskUtil.GetWriter(DriveLetter);
            if (Erase || (Iso && !Write))
                writer.Erase(EraseTotal);
            else
                writer.Write(Iso ? Path.Combine(burner.WorkFolder, "image") : Source);
        }
    }

    /// <summary>
    /// The steps that go before a disc export: the menus, and the burning of an ISO file.
    /// </summary>
    public static class ProTools
    {
        /// <summary>
        /// Draws the project's disc menus into pictures, as the menu template lays them out.
        /// </summary>
        public class MenuPictures : ExportSettings
        {
            public MenuPictures()
            {
                InfoText = "Menus";
            }

            internal override void Run(DiskBurner burner, string outputFolder)
            {
                if (!burner.ExportSettings.OfType<DvdOnDiskExportSettings>().Any(s => s.TrueCover))
                    DvdAuthoring.DrawMenus(ProjectManager.Current, Path.Combine(burner.WorkFolder, "menus"));
            }
        }

        /// <summary>
        /// Makes the menus' pictures into the menu videos of the DVD, with their buttons.
        /// </summary>
        public class MenuVideos : ExportSettings
        {
            public MenuVideos()
            {
                InfoText = "Menu videos";
            }

            internal override void Run(DiskBurner burner, string outputFolder)
            {
                DvdAuthoring.MakeMenus(ProjectManager.Current, Path.Combine(burner.WorkFolder, "menus"));
            }
        }
    }

    /// <summary>
    /// Reads the ISO image of the rewrite that follows, to burn it.
    /// </summary>
    public class Burn : ExportSettings
    {
        public Burn()
        {
            InfoText = "Burn";
        }

        internal override bool UsesRecordings
        {
            get { return false; }
        }

        internal override void Run(DiskBurner burner, string outputFolder)
        {
            DiskUtil.ExtractIso(burner.ExportSettings.OfType<RewriteExportSettings>().First().Source, Path.Combine(burner.WorkFolder, "image"));
        }
    }
}
