using System;
using System.Collections.Generic;
using TORBENIX.Projects;
using TORBENIX.ProcessVideo;

namespace TORBENIX.Gui._2Recordings
{
    /// <summary>
    /// The state of the recordings list's analysis: the recordings being prepared, scanned and
    /// waiting for their scan, and the recordings shown on the timeline and the preview.
    /// </summary>
    public partial class RecordingsList
    {
        private VideoTrack curTrackPrepare;
        private VideoTrack curTrackAnalyse;

        /// <summary>
        /// The outside scanner of the running scan, if one was started for it.
        /// </summary>
        private System.Diagnostics.Process curTrackTsHdPlus;

        private bool hasRecordingListErrScan;
        private bool hasRecordingListFormat;
        private bool hasRecordingListMeta;

        /// <summary>
        /// The source whose recordings the error scan grid showed last; none yet.
        /// </summary>
        private MediaSwitcher.eSource? LastContentOfErrorScanGrid;

        private readonly List<VideoTrack> VideoTracksTimeline = new List<VideoTrack>();
        private readonly List<VideoTrack> VideoTracksPreview = new List<VideoTrack>();

        /// <summary>
        /// The recordings waiting for their error scan, in their order.
        /// </summary>
        private readonly List<VideoTrack> scanList = new List<VideoTrack>();

        /// <summary>
        /// Set where the list is shown in the detailed (metadata) view; each view keeps its own
        /// scroll position.
        /// </summary>
        public bool DetailedView { get; set; }

        /// <summary>
        /// The model of the recordings selected in this list, which its host gives it.
        /// </summary>
        public TagData selectedModelList { get; set; }

        public int getCount()
        {
            return ListBox.Items.Count;
        }

        /// <summary>
        /// Selects the selected recording (Context.Recording) in this list anew, so that the list
        /// and its host show it again.
        /// </summary>
        public void selectForced()
        {
            VideoTrack recording = Context.Recording;
            ListBox.SelectedItem = null;
            ListBox.SelectedItem = recording;
        }

        private RecordingsList RecListUc
        {
            get { return this; }
        }

        private void EventMgrAdd(uint time, string renderEvent, Action action)
        {
            TimelineGui.RenderEvents.Add(Tuple.Create(time, renderEvent, action));
        }

        /// <summary>
        /// Puts the project's recording of that index on the scan list; restart scans it from
        /// the start. An index of no recording is left out.
        /// </summary>
        public void AddRecToScanList(int index, bool restart)
        {
            if (index < 0)
                return;
            VideoTrack track = Context.Project.VideoTracks[index];
            if (restart)
                track.AnalyseInformation.ErrorScanProgress = 0;
            scanList.Add(track);
        }
    }

    /// <summary>
    /// The recordings selected in a recordings list.
    /// </summary>
    public class TagData : VideoTrackList
    {
    }
}
