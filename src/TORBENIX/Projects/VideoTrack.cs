using System;
using System.Collections.Generic;
using System.IO;
using TORBENIX.Basics;
using TORBENIX.Conversion;

namespace TORBENIX.Projects
{
    /// <summary>
    /// One recording of a project: its file segments (the chunks of a recording), the one in use
    /// (Index), and what was read from it.
    /// </summary>
    [Serializable]
    public partial class VideoTrack : Track
    {
        public string[] FileSegments { get; set; }
        public int Index { get; set; }
        public RecordingMetadata RecordingMetadata { get; set; }
        public DateTimeSpan Duration { get; set; }
        public string DvdHeaderAR { get; set; }
        public string FileHeaderAR { get; set; }
        public FramesPerSecond ProposedFormat { get; set; }
        public Format Format { get; set; }
        public OutputFormat Currentformat { get; set; }
        public bool IsChapter { get; set; }
        public ChapterList Chapters { get; set; } = new ChapterList();
        public TrackList Tracks { get; set; } = new TrackList();

        /// <summary>
        /// The cut areas: the bytes from each one's cutted start to its cutted end are left out.
        /// </summary>
        public List<CutArea> CutAreas { get; set; } = new List<CutArea>();

        #region what the functions read and write

        private string _videoFilename;
        private long _endByte;

        /// <summary>
        /// The file the functions work on: the recording, and after a cut its first output file.
        /// </summary>
        public string VideoFilename
        {
            get { return _videoFilename ?? FileSegments[Index]; }
            set { _videoFilename = value; }
        }

        /// <summary>
        /// The files a cut wrote, in their order (more than one when it was split).
        /// </summary>
        public List<string> OutputFiles { get; set; } = new List<string>();

        public string VideoCutToastFilename { get; set; }

        /// <summary>
        /// The file from which a camcorder's recording is tracked: its first part.
        /// </summary>
        public string VideoTrackingFilename
        {
            get { return FileSegments[0]; }
        }

        /// <summary>
        /// The bytes of the recording to use: from StartByte up to EndByte (the end when unset).
        /// </summary>
        public long StartByte { get; set; }

        public long EndByte
        {
            get { return _endByte > 0 ? _endByte : new FileInfo(FileSegments[Index]).Length; }
            set { _endByte = value; }
        }

        /// <summary>
        /// The largest part a cut writes, in bytes.
        /// </summary>
        public long SplitMax { get; set; }

        public long AdaptionFileSize { get; set; }
        public ExportFormats ExportFormat { get; set; }
        public int DeviceType { get; set; }

        public List<long> VideoMdtErrorPids;
        public List<long> CutPidUsed { get; set; } = new List<long>();
        public List<long> CutPidDeleted { get; set; } = new List<long>();

        public bool ReadMpegInfo { get; set; }
        public bool ReadMpeg { get; set; }
        public bool ReadColorSpace { get; set; }
        public bool ReadFrameInfo { get; set; }
        public bool ForceIFramesToZero { get; set; }

        [NonSerialized]
        private FileInfoEx _formatFile;
        public FileInfoEx FormatFile
        {
            get { return _formatFile; }
            set { _formatFile = value; }
        }

        public MpegInfoExMpeg1or2or4 FormatMpegInfos { get; set; }
        public ColorSpace FormatColorSpace { get; set; }
        public double FormatColorSpaceFull { get; set; }
        public bool FormatIsFormatAllowed { get; set; }

        private MpegInfoExMpeg1or2or4 _formatMainMpegInfos;

        /// <summary>
        /// The video header at the start of the recording, read when first asked for.
        /// </summary>
        public MpegInfoExMpeg1or2or4 FormatMainMpegInfos
        {
            get
            {
                if (_formatMainMpegInfos == null)
                {
                    var infos = new MpegInfoExMpeg1or2or4();
                    infos.ReadMpegParams(FileSegments[Index], 0);
                    _formatMainMpegInfos = infos;
                }
                return _formatMainMpegInfos;
            }
        }

        public int FormatMainMpegAspectRatio
        {
            get { return FormatMainMpegInfos.AspectRatio; }
        }

        public double FormatMainMpegFrameRate
        {
            get { return FormatMainMpegInfos.FrameRate; }
        }

        /// <summary>
        /// Ends the reading of the track's file.
        /// </summary>
        public void UnLock()
        {
            if (FormatFile != null)
                FormatFile.Close();
        }

        /// <summary>
        /// The device and folder the recording comes from.
        /// </summary>
        public DeviceHandling GetDeviceHandling()
        {
            return new DeviceHandling(DeviceType, Path.GetDirectoryName(FileSegments[Index]), null);
        }

        public DeviceHandling HandlingThisTrackBelongsTo()
        {
            return GetDeviceHandling();
        }

        #endregion

        public string FileExtension
        {
            get { return Path.GetExtension(FileSegments[Index]); }
        }

        public string FileNameWithoutExtension
        {
            get { return Path.GetFileNameWithoutExtension(FileSegments[Index]); }
        }

        public override object Clone()
        {
            var track = (VideoTrack)MemberwiseClone();
            track.FileSegments = (string[])FileSegments.Clone();
            track.Chapters = new ChapterList(Chapters);
            track.CutAreas = new List<CutArea>(CutAreas);
            track.OutputFiles = new List<string>(OutputFiles);
            return track;
        }
    }

    [Serializable]
    public class VideoTrackList : List<VideoTrack>
    {
        public VideoTrackList() { }

        public VideoTrackList(VideoTrack track)
        {
            Add(track);
        }

        public VideoTrackList(IEnumerable<VideoTrack> tracks) : base(tracks) { }

        public int AmountTotalRecordings
        {
            get { return Count; }
        }

        /// <summary>
        /// The size of the recordings in the given output format; both are written as they are.
        /// </summary>
        public long VideoSize(OutputFormat format)
        {
            long size = 0;
            foreach (var track in this)
                size += track.FileSize;
            return size;
        }

        public void Remove(VideoTrackList tracks)
        {
            RemoveAll(t => tracks.Contains(t));
        }
    }
}
