using System;
using System.Collections.Generic;
using System.Linq;
using TORBENIX.Basics;
using TORBENIX.Conversion;
using TORBENIX.Function;
using ExportType = TORBENIX.Basics.Util.ExportType;

namespace TORBENIX.Authoring
{
    /// <summary>
    /// One step of an export that DiskBurner runs, with what the export page shows of it: its
    /// text, and its progress once it started (Visible); Active while it waits for its turn.
    /// </summary>
    public class ExportSettings
    {
        public string InfoText { get; protected set; }
        public bool Visible { get; set; }
        public bool Active { get; set; }
        public ProgressPercent ProgressPercent { get; } = new ProgressPercent();

        /// <summary>
        /// The size in MB the output is compressed to; 0: none.
        /// </summary>
        public int CompressSize { get; protected set; }

        /// <summary>
        /// The choices the export was started with: an ISO file, written to a disc, the last step.
        /// </summary>
        public bool Iso { get; protected set; }
        public bool Write { get; protected set; }
        public bool IsFinal { get; protected set; }
        public double Smoothness { get; protected set; }

        /// <summary>
        /// Whether the step works on the open project's recordings.
        /// </summary>
        internal virtual bool UsesRecordings
        {
            get { return true; }
        }

        internal virtual void Run(DiskBurner burner, string outputFolder)
        {
            throw new NotSupportedException(InfoText + " is not available.");
        }
    }

    /// <summary>
    /// The progress of a step, as the functions report it.
    /// </summary>
    public class ProgressPercent : MyProgress
    {
        public int GetCurrentPercentOfTotalPercentArea(bool total)
        {
            return (int)Math.Round(Progress * 100);
        }
    }

    /// <summary>
    /// The steps an export runs before the settings handed to DiskBurner.Start.
    /// </summary>
    public class BackgroundTaskList
    {
        public BackgroundTaskList(params ExportSettings[] settings)
        {
            Settings = settings.ToList();
        }

        public List<ExportSettings> Settings { get; private set; }
    }

    /// <summary>
    /// How smooth the authored output plays; the export page passes it with its settings.
    /// </summary>
    public static class AuthoringSmoothnessFactor
    {
        public static double SmoothnessFactor = 1.0;
    }

    /// <summary>
    /// The exports as the export page logs their errors.
    /// </summary>
    public static class ExportErrorLog
    {
        public enum ExportType { Dvd, Device, DeviceTechniport, Recode, SplitM2TS }
    }

    /// <summary>
    /// A cut of the recordings into files of the export type (M2TS, TS, MPEG elementary streams,
    /// MPEG-PS) or onto a device, split into parts of splitSize bytes when given.
    /// </summary>
    public class M2tsExportSettings : ExportSettings
    {
        public M2tsExportSettings(bool iso, bool write, int compressSize, double smoothness, bool isFinal, ExportType type = ExportType.M2TS, long splitSize = 0)
        {
            Iso = iso;
            Write = write;
            CompressSize = compressSize;
            Smoothness = smoothness;
            IsFinal = isFinal;
            Type = type;
            SplitSize = splitSize;
            InfoText = "Export " + type;
        }

        public ExportType Type { get; private set; }
        public long SplitSize { get; private set; }

        internal override void Run(DiskBurner burner, string outputFolder)
        {
            switch (Type)
            {
                case ExportType.DeviceTechniport:
                    // the receiver's step cuts
                    return;
                case ExportType.Ts:
                    burner.Cut(this, new FunctionCutTs(), ExportFormats.TS, outputFolder, false, null, Split());
                    return;
                case ExportType.MpegElement:
                    burner.Cut(this, new FunctionCutDemux(), ExportFormats.DEMUX, outputFolder, false, null);
                    return;
                case ExportType.MpegPs:
                    burner.Cut(this, new FunctionCutMpegPs(), ExportFormats.MPEG_PS, outputFolder, false, null);
                    return;
                case ExportType.Device:
                    burner.Cut(this, new FunctionCutDevice(), ExportFormats.TS, outputFolder, false, null);
                    return;
                default:
                    burner.Cut(this, new FunctionCutM2ts(), ExportFormats.M2TS, outputFolder, false, null, Split());
                    return;
            }
        }

        private object Split()
        {
            return SplitSize > 0 ? (object)SplitSize : null;
        }
    }

    /// <summary>
    /// An export to a Technisat receiver: into its folder (a USB drive or a device folder) under
    /// the file name given, else the recordings' own; over the network to the receiver of the
    /// setting TechnisatReceiverAddress when no folder is given.
    /// </summary>
    public class TechnisatM2tsExportSettings : ExportSettings
    {
        public TechnisatM2tsExportSettings(bool iso, bool write, string folder, string file, int compressSize, double smoothness, bool isFinal)
        {
            Iso = iso;
            Write = write;
            Folder = folder;
            File = file;
            CompressSize = compressSize;
            Smoothness = smoothness;
            IsFinal = isFinal;
            InfoText = "Export to the receiver" + (folder == null ? "" : " " + folder);
        }

        public string Folder { get; private set; }
        public string File { get; private set; }

        internal override void Run(DiskBurner burner, string outputFolder)
        {
            burner.Cut(this, new FunctionCutTechnisat(), ExportFormats.TS, Folder, true, File,
                Folder == null ? TechnisatExportMode.NETWORK : TechnisatExportMode.DISK);
        }
    }
}
