/*
 * Holds static state that the rest of the program reads without a reference to the project: the
 * selected recordings, the current frame position and its snapshot, live-TV mode and the status
 * bar. The selection, the position and the snapshot each have their own lock object, so reading or
 * writing one never waits on another. Project and Menu pass straight through to
 * ProjectManager.Current, so they follow whichever project it holds at the moment of the read.
 */
using System;
using System.Linq;
using System.Windows.Media.Imaging;
using TORBENIX.Basics;
using TORBENIX.Projects;

namespace TORBENIX.Projects
{
    public class Context
    {
        private static object thisLock = new Object();

        private static object lockSelectedRecording = new Object();
        private static VideoTrackList _selectedRecordings;
        public static VideoTrackList SelectedRecordings
        {
            get { lock(lockSelectedRecording) {return _selectedRecordings;} }
            set { lock(lockSelectedRecording) {_selectedRecordings = value;} }
        }

        /// <summary>
        /// First selected recording, or null when there is no selection list or the list is empty.
        /// </summary>
        public static VideoTrack Recording
        {
            get  { 
                if (SelectedRecordings == null) return null;
                return SelectedRecordings.FirstOrDefault(); 
            }
        }

        private static object lockPosition = new Object();
        /// <summary>
        /// Both directions go through Clone under lockPosition. The getter returns null when
        /// FramePosition has no position, and the setter needs a non-null value because it calls
        /// Clone on it.
        /// </summary>
        public static IndexerPos CurrentPosition
        {
            get { lock(lockPosition) {return FramePosition.Instance.Current != null ? FramePosition.Instance.Current.Clone() as IndexerPos : null;} }
            set { lock(lockPosition) {FramePosition.Instance.Current = value.Clone() as IndexerPos;} }
        }


        private static object lockSnapshot = new Object();
        private static object _currentPositionSnapshot;
        public static BitmapSource CurrentPositionSnapshot
        {
            get { lock(lockSnapshot) {return (BitmapSource)_currentPositionSnapshot;} }
            set { lock(lockSnapshot) {_currentPositionSnapshot = value;} }
        }

        public static DiskMenus.DiskMenu Menu 
        { 
            get {return ProjectManager.Current.Menu;}
        }

        public static Project Project
        {
            get { return ProjectManager.Current; }
        }

        /// <summary>
        /// Set while live TV is shown in place of the project's recordings.
        /// </summary>
        public static bool IsLiveTvMode { get; set; }

        /// <summary>
        /// The program's settings, as the recordings list reads them.
        /// </summary>
        public static ProgramPreferences LocalConfig
        {
            // Each read builds a new ProgramPreferences.
            get { return new ProgramPreferences(); }
        }

        private static StatusBar statusBar;
        public static StatusBar StatusBar
        {
            get { return statusBar ?? (statusBar = new StatusBar()); }
        }
    }
}
