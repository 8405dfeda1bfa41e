using TORBENIX.Function;
using ExportType = TORBENIX.Basics.Util.ExportType;

namespace TORBENIX.Authoring
{
    // The disc exports of the export page (Blu-ray, DVD, rewritable discs), in the form that the
    // page passes them: each holds what its constructor takes, and DiskBurner reports it as not
    // available. Their work belongs to the disc export.

    public class BDOnDiskExportSettings : ExportSettings
    {
        public BDOnDiskExportSettings(bool iso, bool write, bool onDisk, bool compress)
        {
            Iso = iso;
            Write = write;
            OnDisk = onDisk;
            Compress = compress;
            InfoText = "Blu-ray";
        }

        public bool OnDisk { get; private set; }
        public bool Compress { get; private set; }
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
    }

    /// <summary>
    /// The steps that go before a disc export: the menus, and the burning of an ISO file.
    /// </summary>
    public static class ProTools
    {
        public class _777MenuStart : ExportSettings { }

        public class _MenuStart : ExportSettings { }
    }

    public class Burn : ExportSettings { }

    public static class WriterInterface
    {
        /// <summary>
        /// A disc writer, by its drive letter.
        /// </summary>
        public class WriterBase
        {
            public string Letter { get; set; }
        }
    }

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
    }

    /// <summary>
    /// A disc export's data rate, for its size estimate.
    /// </summary>
    public class DiskExportOption
    {
        public double TotalBandwidthKbs { get; set; }
    }
}
