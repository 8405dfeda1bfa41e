/*
 * Holds one project as it is written to and read from its XML file: name, type, version,
 * timestamps and the file names of its recordings and menus. The loaded VideoTrack and DiskMenu
 * objects are XmlIgnore, and ProjectManager fills them from those files after reading.
 * UpdateForSave must run before writing, so that VideoTrackFiles names one file per track in list
 * order, the order Load reads them back in. Several fields have their own lock object, held only
 * for a single read or write. Display strings and sizes are worked out again on each read through
 * ProjectManager.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
using System.Collections.Generic;
using TORBENIX.Projects.DiskMenus;
using System.Xml.Schema;

namespace TORBENIX.Projects
{
    [XmlRoot]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class Project : ICloneable
    {
        public enum MoveDirection { UP, DOWN }
        public enum TargetType { TS, DVD, BD };
        public enum ProjectType
        {
            [XmlEnum("All")]
            All,
            [XmlEnum("File")]
            File,
            [XmlEnum("Disc")]
            Disc,
            /// <summary>
            /// DiscSimple takes Disc's underlying value, so the two compare equal and a value
            /// holding it is indistinguishable from Disc.
            /// </summary>
            [XmlEnum("DiscSimple")]
            DiscSimple = Disc
        };

        private object lockRecording = new object();
        private VideoTrack _recording;

        private object lockVideoTracks = new object();
        private VideoTrackList _videoTracks = new VideoTrackList();

        private object lockName = new object();
        private object lockVideoTrackFiles = new object();

        private object lockMenu = new object();
        private DiskMenus.DiskMenu _menu;

        private MenuList _diskMenus = new MenuList();
        private ProjectMenu _projectMenu;
        private object lockDiskMenus = new object();
        private object lockMenuFiles = new object();

        private string _version;

        private string[] _trackFiles;

        private string _name;

        private string[] _menuFiles;

        private ProjectType _type;

        private ProjectSession _session;

        public Project()
            : base()
        {
        }

        #region implement UI properties

        [XmlIgnore]
        public string GuiName
        {
            get {
                return RealName;
            }
        }

        [XmlIgnore]
        public string GuiSizeMb
        {
            get {
                return ProjectManager.ToMb(ProjectFileSize) + " Mb";
            }
        }

        [XmlIgnore]
        public string GuiAmountRecordings
        {
            get {
                return "" + VideoTracks.AmountTotalRecordings;
            }
        }

        [XmlIgnore]
        public string GuiAmountScreenshots
        {
            get {
                return "" + ScreenshotFiles.Length;
            }
        }

        [XmlIgnore]
        public string GuiAmountMenus
        {
            get {
                return "" + DiskMenus.Count;
            }
        }

        /// <summary>
        /// TimestampSaved holds DateTime ticks set by UpdateForSave; a project never saved has 0
        /// ticks, which shows as the first day of year 1.
        /// </summary>
        [XmlIgnore]
        public string GuiLastSavedAt
        {
            get {
                var dt = new DateTime(TimestampSaved);
                return dt.ToShortDateString() + " " + dt.ToShortTimeString();
            }
        }
        #endregion

        /// <summary>
        /// Any target other than TS, BD included, is sized as DVD output.
        /// </summary>
        public long ProjectTargetSize(TargetType target)
        {
            return VideoTracks.VideoSize(target == TargetType.TS ? OutputFormat.TS : OutputFormat.DVD);
        }

        [XmlIgnore]
        public long ProjectFileSize
        {
            get {
                return ProjectManager.ProjectSize(this);
            }
        }

        [XmlIgnore]
        public string[] ScreenshotFiles
        {
            get {
                return ProjectManager.GetScreenshotFiles(this);
            }
        }

        /// <summary>
        /// The path is the project directory, then a folder named after Name, then the project file
        /// name.
        /// </summary>
        [XmlIgnore]
        public string ProjectFilePath
        {
            get { return Path.Combine(ProjectManager.ProjectDirectory, Name, ProjectManager.FilenameStart + ProjectManager.FilenameExt); }
        }

        /// <summary>
        /// The length of the recordings together.
        /// </summary>
        [XmlIgnore]
        public TimeSpan Duration
        {
            // Tracks with a null Duration are skipped; an empty list gives TimeSpan.Zero.
            get { return TimeSpan.FromTicks(VideoTracks.Where(t => t.Duration != null).Sum(t => t.Duration.ToTimeSpan().Ticks)); }
        }

        [XmlIgnore]
        public VideoTrack Recording
        {
            get
            {
                lock (lockRecording) { return _recording; }
            }
            set
            {
                lock (lockRecording) { _recording = value; }
            }
        }

        /// <summary>
        /// Only code in the same assembly can replace the list; DoAutosave swaps in copies while it
        /// saves.
        /// </summary>
        [XmlIgnore]
        public VideoTrackList VideoTracks
        {
            get
            {
                lock (lockVideoTracks) { return _videoTracks; }
            }
            internal set
            {
                lock (lockVideoTracks) { _videoTracks = value; }
            }
        }

        /// <summary>
        /// Swaps the track with its neighbour, so index 2 UP swaps entries 2 and 1. Moving the
        /// first track UP or the last DOWN puts toIndex out of range and throws. The menu links are
        /// refreshed after the lock is released, so ProjectMenu works from the new order.
        /// </summary>
        public void MoveVideoTrackInVideoTrackList(int fromIndex, MoveDirection direction)
        {
            int toIndex = direction == MoveDirection.UP ? fromIndex - 1 : fromIndex + 1;
            lock (lockVideoTracks)
            {
                var t = _videoTracks[fromIndex];
                _videoTracks[fromIndex] = _videoTracks[toIndex];
                _videoTracks[toIndex] = t;
            }
            ProjectMenu.UpdateLinks();
        }

        /// <summary>
        /// Works on clones of the current recording's audio tracks. It swaps the Position values of
        /// the two entries, sorts the clones (MpegAudioTrack compares by Position), then writes
        /// clones of the sorted list back slot by slot. With tracks A, B and C at 0x10, 0x11 and
        /// 0x12, moving index 2 UP gives B 0x12 and C 0x11, and the sort yields A, C, B. Needs
        /// Recording to be set and toIndex in range.
        /// </summary>
        public void MoveAudioTrack(int fromIndex, MoveDirection direction)
        {
            var orderCopy = new List<AudioTrack>();
            int toIndex = direction == MoveDirection.UP ? fromIndex - 1 : fromIndex + 1;
            foreach (var a in Recording.Tracks.AudioTracks)
            {
                orderCopy.Add((AudioTrack)a.Clone());
            }

            // swap audio track and position
            var tmpPos = orderCopy[toIndex].Position;
            orderCopy[toIndex].Position = orderCopy[fromIndex].Position;
            orderCopy[fromIndex].Position = tmpPos;

            orderCopy.Sort();  // sort by position

            for (int i = 0; i < Recording.Tracks.AudioTracks.Count; i++)
            {
                Recording.Tracks.AudioTracks[i] = (AudioTrack)orderCopy[i].Clone();
            }
        }

        /// <summary>
        /// A plain swap of two other tracks of Recording, taken without a lock; the same range rule
        /// as the video move applies.
        /// </summary>
        public void MoveOtherTrack(int fromIndex, MoveDirection direction)
        {
            int toIndex = direction == MoveDirection.UP ? fromIndex - 1 : fromIndex + 1;
            var tmp = Recording.Tracks.OtherTracks[fromIndex];
            Recording.Tracks.OtherTracks[fromIndex] = Recording.Tracks.OtherTracks[toIndex];
            Recording.Tracks.OtherTracks[toIndex] = tmp;
        }

        [XmlElement]
        public string Name
        {
            get {
                lock (lockName) { return _name; }
            }
            set {
                lock (lockName) { _name = value; }
            }
        }

        /// <summary>
        /// The autosave folder's project shows as " -unsaved state-". The constant is the receiver
        /// of Equals, so a null Name is passed through instead of throwing.
        /// </summary>
        [XmlElement]
        public string RealName
        {
            get
            {
                return ProjectManager.AutosaveName.Equals(Name) ? " -unsaved state-" : Name;
            }
        }

        [XmlElement]
        public ProjectType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        [XmlElement]
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        [XmlElement]
        public long TimestampSaved { get; set; }

        [XmlElement]
        public string Description { get; set; } = "";

        /// <summary>
        /// The frame rate of the type the project was made as, which its recordings are made for.
        /// </summary>
        [XmlElement]
        public TORBENIX.Basics.FramesPerSecond ProposedFormat { get; set; } = TORBENIX.Basics.FramesPerSecond.FPS_PAL;

        [XmlElement]
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// The last change: the time the project was saved.
        /// </summary>
        [XmlIgnore]
        public DateTime ModifyDate
        {
            // Same ticks as TimestampSaved, so an unsaved project reads as the year-1 minimum.
            get { return new DateTime(TimestampSaved); }
        }

        /// <summary>
        /// The project as the GUI's session holds it: its name, description, version and one title
        /// per recording, read from the project until a session of its own is set (the project
        /// list sets a copy).
        /// </summary>
        [XmlIgnore]
        public ProjectSession Session
        {
            get
            {
                // Until a session is set, each read builds a fresh one, so changes made to that
                // object are not kept by the project.
                if (_session != null)
                    return _session;
                var session = new ProjectSession { ProjectName = Name, ProjectDescription = Description, ProjectVersion = Version };
                session.Titles.AddRange(VideoTracks.Select(t => new Title(t)));
                return session;
            }
            set { _session = value; }
        }

        /// <summary>
        /// The project's name, by which the GUI opens and deletes it.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Serialized under the element name VideoTracks; holds names that Load combines with the
        /// project folder to find each track file.
        /// </summary>
        [XmlArray(ElementName = "VideoTracks")]
        public string[] VideoTrackFiles
        {
            get
            {
                lock (lockVideoTrackFiles) { return _trackFiles; }
            }
            set
            {
                lock (lockVideoTrackFiles) { _trackFiles = value; }
            }
        }

        [XmlIgnore]
        public DiskMenu Menu
        {
            get
            {
                lock (lockMenu) { return _menu; }
            }
            set
            {
                lock (lockMenu) { _menu = value; }
            }
        }

        [XmlIgnore]
        public MenuList DiskMenus
        {
            get
            {
                lock (lockDiskMenus)
                {
                    return _diskMenus;
                }
            }
            internal set
            {
                lock (lockDiskMenus)
                {
                    _diskMenus = value;
                }
            }
        }

        [XmlIgnore]
        public ProjectMenu ProjectMenu
        {
            get
            {
                // Created on first read under lockDiskMenus, then reused on every later read.
                lock (lockDiskMenus) { return _projectMenu ?? (_projectMenu = new ProjectMenu(this)); }
            }
        }

        /// <summary>
        /// The titles, streams and chapters of the recordings as they are now.
        /// </summary>
        [XmlIgnore]
        public ProjectPresentation ProjectPresentation
        {
            // A new ProjectPresentation on each read.
            get { return new ProjectPresentation(this); }
        }

        /// <summary>
        /// Set once the project was written to a disc; its menus are then fixed.
        /// </summary>
        [XmlElement]
        public bool ProjectIsRecorded { get; set; }

        [XmlArray(ElementName = "DiskMenus")]
        public string[] MenuFiles
        {
            get
            {
                return _menuFiles;
            }
            set
            {
                _menuFiles = value;
            }
        }

        /// <summary>
        /// Track file names come from TrackFilenameFormat with the track's index, so file i belongs
        /// to track i. TimestampSaved takes the local time in ticks. Each track's DvdHeaderAR is
        /// refreshed from its metadata with the colons stripped, so "16:9" becomes "169"; this
        /// needs RecordingMetadata and its DvdHeader on every track.
        /// </summary>
        public void UpdateForSave()
        {
            VideoTrackFiles = VideoTracks.Select((t, i) => string.Format(ProjectManager.TrackFilenameFormat, i)).ToArray();
            TimestampSaved = DateTime.Now.Ticks;
            #region dvd_header
            foreach (var videoTrack in VideoTracks) {
                videoTrack.DvdHeaderAR = videoTrack.RecordingMetadata.DvdHeader.AR_Str.Replace(":", "");
            }
            #endregion
        }

        /// <summary>
        /// Copies only the name, type, timestamp, version, the two file-name arrays and references,
        /// so the copy shares the same VideoTrackList, MenuList, menu and recording objects. The
        /// arrays go straight into the backing fields, without the setters' locks.
        /// </summary>
        public object Clone()
        {
            var p = new Project();
            p.Name = Name;
            p.Type = Type;
            p.TimestampSaved = TimestampSaved;
            p.Version = Version;
            p._trackFiles = VideoTrackFiles;
            p._menuFiles = MenuFiles;
            p.Recording = Recording;
            p.VideoTracks = VideoTracks;
            p.Menu = Menu;
            p.DiskMenus = DiskMenus;

            return p;
        }

        /// <summary>
        /// Makes the same copy as Clone, except that the file-name arrays pass through the property
        /// setters.
        /// </summary>
        public object Clone2()
        {
            var p = new Project();
            p.Name = Name;
            p.Type = Type;
            p.TimestampSaved = TimestampSaved;
            p.Version = Version;
            p.VideoTrackFiles = VideoTrackFiles;
            p.MenuFiles = MenuFiles;
            p.Recording = Recording;
            p.VideoTracks = VideoTracks;
            p.Menu = Menu;
            p.DiskMenus = DiskMenus;

            return p;
        }

        /// <summary>
        /// Reads the project file again from disk instead of using this object, and fills the list
        /// entry from what was read; CreationTime comes from TimestampSaved. Any failure while
        /// reading is swallowed, which leaves an entry with only FullName set; ListInfo is assigned
        /// in either case.
        /// </summary>
        public void InitProjectListBaseInfos()
        {
            DirectoryInfo di = new DirectoryInfo(Path.Combine(ProjectManager.ProjectDirectory, Name));
            ProjectListInfo info = new ProjectListInfo();
            XmlSerializer xs = new XmlSerializer(typeof(Project));
            info.FullName = Path.Combine(di.FullName, ProjectManager.FilenameStart + ProjectManager.FilenameExt);

            try
            {
                using (var strm = new StreamReader(info.FullName))
                {
                    Project p = (Project)xs.Deserialize(XmlReader.Create(strm));
                    info.Type = p.Type;
                    info.DisplayName = p.RealName;
                    info.CreationTime = new DateTime(p.TimestampSaved).ToString();
                    info.Size = ProjectManager.ToMb(p.ProjectFileSize) + " Mb";
                }
            }
            catch (Exception)
            {
            }
            ListInfo = info;
        }

        [XmlIgnore]
        public ProjectListInfo ListInfo { get; private set; }

    }
}
