using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;
using TORBENIX.Function;
using TORBENIX.ProcessData;
using TORBENIX.ProcessForm;

namespace TORBENIX.Projects
{
    /// <summary>
    /// What the recordings list shows and runs of a recording: its title, the recordings it was
    /// merged from, and its analysis (the error scan's progress and the damaged places it found).
    /// </summary>
    public partial class VideoTrack
    {
        /// <summary>
        /// The analysis is kept beside the recording in a file of this extension.
        /// </summary>
        public const string AnalyseFileExtension = ".analyse";

        [NonSerialized]
        private List<VideoTrack> _unscannedClonedTrack;
        [NonSerialized]
        private List<BadRectangle> _badRectangles;
        private string _metaTitle;

        /// <summary>
        /// A recording the program made itself, not an imported file.
        /// </summary>
        public bool IsRecording { get; set; }

        /// <summary>
        /// The title the list shows: the one given, else the file's name.
        /// </summary>
        public string MetaTitle
        {
            get { return _metaTitle ?? FileNameWithoutExtension; }
            set { _metaTitle = value; }
        }

        public DateTime BeginTime { get; set; }

        /// <summary>
        /// The recordings this one was merged from, in their order.
        /// </summary>
        public List<VideoTrack> MergedTracks { get; set; }

        /// <summary>
        /// Copies of this recording that wait for their error scan.
        /// </summary>
        public List<VideoTrack> UnscannedClonedTrack
        {
            get { return _unscannedClonedTrack ?? (_unscannedClonedTrack = new List<VideoTrack>()); }
        }

        public AnalyseInformation AnalyseInformation { get; set; } = new AnalyseInformation();

        /// <summary>
        /// The damaged places as the timeline marks them (see UpdateBadSectorsInUi).
        /// </summary>
        public List<BadRectangle> BadRectangles
        {
            get { return _badRectangles ?? (_badRectangles = new List<BadRectangle>()); }
        }

        /// <summary>
        /// How long the timeline marks a damaged place: one frame.
        /// </summary>
        public uint BadFrameDurationMs
        {
            get { return 40; }
        }

        public string GetInfoString()
        {
            return string.Format("{0}\n{1}\n{2}  {3} MB  {4} errors", MetaTitle, FileSegments[Index], Duration,
                ProjectManager.ToMb(FileSize), AnalyseInformation.ErrorAreas.Count);
        }

        /// <summary>
        /// Runs the error scan of the recording through the runner; the PIDs in error and the
        /// damaged places stay with the recording.
        /// </summary>
        public void ErrorScan()
        {
            AnalyseInformation.ErrorScanProgress = 0;
            VideoTrackFormCheckExtension.Run(this, new FunctionErrorScan());
            if (AnalyseInformation.ProcessCheck != null)
                AnalyseInformation.ProcessCheck[(int)Processes.ErrorScan] = true;
            AnalyseInformation.ErrorScanProgress = 100;
        }

        /// <summary>
        /// Writes the analysis beside the recording, where the next import of it reads it again.
        /// </summary>
        public void SaveAnalyseFile()
        {
            using (var stream = File.Create(FileSegments[Index] + AnalyseFileExtension))
                new BinaryFormatter().Serialize(stream, AnalyseInformation);
        }

        internal void LoadAnalyseFile()
        {
            string file = FileSegments[Index] + AnalyseFileExtension;
            if (File.Exists(file))
                using (var stream = File.OpenRead(file))
                    AnalyseInformation = (AnalyseInformation)new BinaryFormatter().Deserialize(stream);
        }

        /// <summary>
        /// One timeline mark per damaged place, ending at its time in milliseconds.
        /// </summary>
        public void UpdateBadSectorsInUi()
        {
            BadRectangles.Clear();
            foreach (var error in AnalyseInformation.ErrorAreas)
                BadRectangles.Add(new BadRectangle { Stop = error.EndTimestamp.Ticks / TimeSpan.TicksPerMillisecond });
        }

        /// <summary>
        /// The recording becomes the one selected: the one the functions and the definitions work on.
        /// </summary>
        public void UpdateSelectedUiState()
        {
            Context.SelectedRecordings = new VideoTrackList(this);
        }
    }

    /// <summary>
    /// The analysis of a recording: the progress of its steps, which of them are done (null for a
    /// recording still to be downloaded) and the damaged places that the error scan found.
    /// </summary>
    [Serializable]
    public class AnalyseInformation
    {
        public int AnalyseProgress { get; set; }
        public int ErrorScanProgress { get; set; }
        public int ImportProgress { get; set; }
        public int IdleDataTimeout { get; set; }
        public bool IsMergedTrack { get; set; }
        public ObservableCollection<bool?> ProcessCheck { get; set; } = new ObservableCollection<bool?>(new bool?[Constants.ProcessesArrayLen]);
        public List<ErrorArea> ErrorAreas { get; set; } = new List<ErrorArea>();
    }

    /// <summary>
    /// A damaged place as the timeline marks it: shown at Event (milliseconds) by ShowAction and
    /// hidden by HideAction.
    /// </summary>
    public class BadRectangle
    {
        public long Stop;
        public uint Event;
        public Action ShowAction;
        public Action HideAction;
        public Visibility Visibility { get; set; }
    }

    [Serializable]
    public class ChapterList : List<Chapter>
    {
        public ChapterList() { }

        public ChapterList(IEnumerable<Chapter> chapters) : base(chapters) { }

        /// <summary>
        /// The event under which the timeline draws the chapter marks.
        /// </summary>
        public string RenderEventName
        {
            get { return "Chapters"; }
        }
    }
}
