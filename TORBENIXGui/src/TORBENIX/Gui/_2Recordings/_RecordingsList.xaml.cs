/*
 * Shows the project's video tracks in a list and lets the user add, delete, reorder, merge, split
 * and error-scan them, while analysis work runs on background threads. Every list refresh
 * reassigns Context.Project.VideoTracks as the item source and restores a scroll position kept in
 * static fields, so it survives new instances of the control. Error scans form a chain: a track
 * index is stored in curTrackErrorScanId (-1 means idle), an optional format thread hands over to
 * an error scan thread, and that thread posts NextErrorScan back to the UI thread, which takes the
 * next queued track or falls back to PollProcess. The worker threads read the current track index
 * and the project list through Dispatcher.Invoke, and they report progress by refreshing the list
 * on the UI thread. The info box row is resized by a dispatcher timer that follows the mouse
 * between mouse-down and release.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.IO;

using TORBENIX.Basics;
using TORBENIX.Gui._0BaseGuis;
using TORBENIX.GuiBasics;
using TORBENIX.Projects;
using TORBENIX.Projects.DiskMenus;
using TORBENIX.Function;
using TORBENIX.Services;
using TORBENIX.ProcessVideo;
using TORBENIX.ProcessForm;
using TORBENIX.Conversion;
using TORBENIX.ConversionXmlToCue;
using TORBENIX.ProcessData;
using TORBENIX.TS;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Forms;
using TORBENIX.AppLogic;
using Texts = TORBENIX.Properties.Resources;

namespace TORBENIX.Gui._2Recordings
{
    /// <summary>
    /// Interaktionslogik für RecordingsList.xaml
    /// </summary>
    public partial class RecordingsList : System.Windows.Controls.UserControl
    {
        #region Fields

        /// <summary>
        /// Two saved positions, one for the normal view and one for the detailed view, chosen by
        /// RecListUc.DetailedView; ListBox_ScrollChanged and StoreScrollPos write them and
        /// RestoreScrollPos reads them.
        /// </summary>
        private static double recListUcRecScrollPos;
        private static double recListUcMetaScrollPos;

        /// <summary>
        /// Holds one entry per description of XmlParser.eFormat, in that order, with null where no
        /// PNG matched, so an icon is found by the position of its format description.
        /// </summary>
        private static List<BitmapSource> FormatIcons;

        /// <summary>
        /// Created on first use and then reused; AddRec_Click hides it again after loading.
        /// </summary>
        private LoadingWnd loading;
        /// <summary>
        /// Index into Context.Project.VideoTracks of the track under error scan; -1 means no scan
        /// runs, and ErrScan_Click and PollProcess start a new scan only in that state.
        /// </summary>
        private int curTrackErrorScanId = -1;
        private int curTrackUpnpDownloadId;
        /// <summary>
        /// Receives the scan index when TryToPauseRunningErrorScan pauses a running scan.
        /// </summary>
        private int pausedTrackErrorScanId;

        /// <summary>
        /// Lets SetProgress marshal doRefreshRecListOnly to the UI thread.
        /// </summary>
        public delegate void delRefresh();

        private static bool isPollProcessRunning;

        private long _lastUIUpdate;
        /// <summary>
        /// Mouse position relative to InfoBoxText while the info box is being resized; the timer
        /// clamps its Y to minHeight..maxHeight before using it as the row height.
        /// </summary>
        private Point curPt;
        private Point lastPt;
        /// <summary>
        /// Bounds for the info box height, taken when a resize drag starts: the handle's MinHeight,
        /// and the control height less 170.
        /// </summary>
        private double minHeight;
        private double maxHeight;
        /// <summary>
        /// A new timer is created on each mouse-down on the resize handle; stopTimerForResize stops
        /// it.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer timerForResize;

        #endregion Fields

        #region Constructors

        public RecordingsList()
        {
            InitializeComponent();
        }

        #endregion Constructors

        #region Public Methods

        public void RefreshInfoBox()
        {
            // Updated only while the box is shown, with the no-selection text or the info string
            // of the selected VideoTrack.
            if (InfoBoxText.Visibility == Visibility.Visible) InfoBoxText.Text = ListBox.SelectedItem == null ? Texts.RecListRecMarkNone : ((VideoTrack)ListBox.SelectedItem).GetInfoString();
        }

        public void UpdateRecListScrollPosBySelection()
        {
            if (ListBox == null) return;
            // A position is stored only when the list has more than 8 items and the selection is
            // past index 8; for example, ActualHeight 300 and index 10 give (300 + 20) * 10 =
            // 3200.
            if ((ListBox.SelectedItem != null) && (ListBox.Items.Count > 8) && (ListBox.SelectedIndex > 8))
            {
                recListUcRecScrollPos = (ListBox.ActualHeight + 20) * ListBox.SelectedIndex;
            }
        }
        public void RefreshRecList()
        {
            #region UI

            // keep scrollpos and load full version
            StoreScrollPos();
            // Reassigning the source and refreshing makes the list show tracks added, removed or
            // reordered in the project collection; the scroll position saved before and restored
            // after keeps the view from jumping to the top.
            ListBox.ItemsSource = Context.Project.VideoTracks;
            ListBox.Items.Refresh();
            RefreshInfoBox();
            RestoreScrollPos();

            #endregion UI

            RefreshRecordingsListButtonBar();
            TimelineGui.RefreshTotalTimeText();
            // When the timeline was the last media shown, the source is set to Antenna in live TV
            // mode and to Main otherwise; in any other case the whole timeline is rebuilt with new
            // thumbnails.
            if (MediaSwitcher.LastWasTimeline)
            {
                MediaSwitcher.CurrentSource = Context.IsLiveTvMode ? MediaSwitcher.eSource.Antenna : MediaSwitcher.eSource.Main;
            }
            else
            {
                TimelineGui.RefreshWholeTimelineWithNewThumbnails(this);
            }
        }

        #endregion Public Methods

        #region Methods

        private void ListBox_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Records the offset for the view now shown, so each view keeps its own position.
            if (!RecListUc.DetailedView)
                recListUcRecScrollPos = e.VerticalOffset;
            else
                recListUcMetaScrollPos = e.VerticalOffset;
        }

        private void StoreScrollPos()
        {
            // The ScrollViewer is looked for as the child of a Border that is the list's first
            // visual child; if the template is not applied yet or is built otherwise, nothing is
            // stored.
            Border border = VisualTreeHelper.GetChildrenCount(ListBox) > 0 ? VisualTreeHelper.GetChild(ListBox, 0) as Border : null;
            ScrollViewer scrollViewer = border != null ? border.Child as ScrollViewer : null;
            if (scrollViewer == null) return;

            if (!RecListUc.DetailedView)
                recListUcRecScrollPos = scrollViewer.VerticalOffset;
            else
                recListUcMetaScrollPos = scrollViewer.VerticalOffset;
        }

        public void RestoreScrollPos()
        {
            // An empty list returns early, because the clamp below would produce index -1.
            if (ListBox.Items.Count == 0) return;

            // The stored value is used as an item index, clamped to 0..Count-1; for example, 12.6
            // with 5 items gives (int)12, then Min(12, 4) = 4, and the last item is scrolled into
            // view.
            if (!RecListUc.DetailedView)
                ListBox.ScrollIntoView(ListBox.Items[Math.Min(Math.Max((int)recListUcRecScrollPos, 0), ListBox.Items.Count - 1)]);
            else
                ListBox.ScrollIntoView(ListBox.Items[Math.Min(Math.Max((int)recListUcMetaScrollPos, 0), ListBox.Items.Count - 1)]);
        }

        private static void LoadIcons()
        {
            // Without the icon folder the method returns before FormatIcons is assigned, so the
            // list stays as it was, or null if it was never loaded.
            if (!Directory.Exists(Environment.CurrentDirectory + @"\Gui\Res\Icons")) return;
            List<FileInfo> list = new DirectoryInfo(Environment.CurrentDirectory + @"\Gui\Res\Icons").GetFiles("*.png").ToList();
            FormatIcons = new List<BitmapSource>();

            // Walks the format descriptions in enum order, so that each one adds exactly one entry
            // to FormatIcons.
            foreach (string s in EnumTools.GetDescriptions(typeof(XmlParser.eFormat)))
            {
                bool isFileFound = false;

                foreach (FileInfo fi in list)
                {
                    // A file matches when its name, with ".png" removed and underscores turned
                    // into spaces, equals the description; for example, "A_B.png" matches "A B".
                    if (fi.Name.Replace(".png", "").Replace("_", " ") == s)
                    {
                        byte[] data = File.ReadAllBytes(fi.FullName);

                        // The bytes are copied into memory and decoded with OnLoad, so the pixels
                        // are read at once and the file is not kept open; only the first frame is
                        // used.
                        MemoryStream streamBmp = new MemoryStream();
                        streamBmp.Write(data, 0, data.Length);
                        streamBmp.Position = 0;

                        PngBitmapDecoder decoder = new PngBitmapDecoder(streamBmp, BitmapCreateOptions.PreservePixelFormat, BitmapCacheOption.OnLoad);

                        BitmapSource map = decoder.Frames[0];

                        FormatIcons.Add(map);
                        isFileFound = true;
                        break;
                    }
                }

                if (isFileFound == false)
                {
                    // The null placeholder keeps later icons at the position of their format
                    // description.
                    FormatIcons.Add(null);
                }

            }
        }

        public void ShowManualErrScanGridCheck()
        {
        }

        private void Image_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ShowManualErrScanGridCheck();
        }

        private void Grid_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            ShowManualErrScanGridCheck();
        }

        public void AddRecording()
        {
            // Opens the same dialog as the button; with a null sender, the step that lowers the
            // loading window is skipped.
            AddRec_Click(this, null);
        }

        private void RefreshRecListOnly()
        {
            // Refreshes only the list and its scroll position, without the info box, button bar or
            // timeline work that RefreshRecList also does.
            doRefreshRecListOnly();
        }

        private void doRefreshRecListOnly()
        {
            #region UI

            // keep scrollpos and load full version
            StoreScrollPos();
            ListBox.ItemsSource = Context.Project.VideoTracks;
            ListBox.Items.Refresh();
            RestoreScrollPos();

            #endregion UI
        }

        private void RefreshTotalUc()
        {
            // Does the non-list half of RefreshRecList: button bar, total time text, and media
            // source or timeline thumbnails.
            doRefreshTotalUc();
        }

        private void doRefreshTotalUc()
        {
            RefreshRecordingsListButtonBar();
            TimelineGui.RefreshTotalTimeText();
            if (MediaSwitcher.LastWasTimeline)
            {
                MediaSwitcher.CurrentSource = Context.IsLiveTvMode ? MediaSwitcher.eSource.Antenna : MediaSwitcher.eSource.Main;
            }
            else
            {
                TimelineGui.RefreshWholeTimelineWithNewThumbnails(this);
            }
        }

        public void AddRec_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Multiselect = true;

            // The source of the recordings is chosen first; its dialog gives their files.
            string[] fileNames = OpenDialogDecision.Choose(openFileDialog);
            // A null result ends the handler with nothing added.
            if (fileNames != null)
            {
                if (loading == null)
                    loading = new LoadingWnd();

                List<VideoTrack> tracksToLoad = new List<VideoTrack>();
                // Blocks the calling thread, checking every 100 ms, until the recordings list
                // control is registered and this control is loaded.
                while (WindowsManager.RecordingsListUC == null)
                    Thread.Sleep(100);

                // The timeline buttons stay disabled while the recordings are added and are
                // enabled again after AddRecordings returns.
                TimelineGui.EnableButtons(false);

                while (!this.IsLoaded) Thread.Sleep(100);

                // Queued at Background priority on the dispatcher: when called from a Button the
                // loading window is first made not topmost, and it is made topmost whenever at
                // least one file was chosen.
                Dispatcher.BeginInvoke((Action)(() =>
                {
                    if (sender is System.Windows.Controls.Button)
                    {
                        loading.Topmost = false;
                    }

                    if (fileNames.Length != 0)
                    {

                        loading.Topmost = true;

                        Thread.Sleep(150);
                    }
                }), System.Windows.Threading.DispatcherPriority.Background, null);

                // Each file becomes a bare track holding only its file name; AddRecordings passes
                // on just the file names, and the project manager builds the real tracks.
                foreach (string file in fileNames)
                {
                    VideoTrack vt = new VideoTrack();

                    vt.VideoFilename = file;
                    vt.IsRecording = false;
                    tracksToLoad.Add(vt);
                }

                AddRecordings(tracksToLoad);
                TimelineGui.EnableButtons(true);
                loading.Topmost = false;
                loading.Hide();
            }

        }


        public void ListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A change of selection leaves chapter edit mode; toggling happens only while the mode
            // is set, so it always switches the mode off.
            if (TimelineModes.HasState(TimelineModes.eModes.ChapterEdit))
            {
                TimelineModes.ToggleProperty(TimelineModes.eModes.ChapterEdit);
            }
            WindowsManager.RecordingsListUC.RefreshRecordingsListButtonBar();
            RefreshInfoBox();
            // An empty selection stores null; otherwise a new list holds the selected tracks in
            // selection order.
            Context.SelectedRecordings = ListBox.SelectedItems.Count == 0 ? null : new VideoTrackList(ListBox.SelectedItems.Cast<VideoTrack>());

            ListBox.Focus();
        }

        public void RefreshRecordingsListButtonBar()
        {
            if (ListBox == null) return;
            // No selection allows only adding. One selected track allows delete and scan, and
            // moving up or down unless it is already first or last or live TV mode is on. Two or
            // more allow delete, scan and merge but no moving.
            if (ListBox.SelectedItems == null || ListBox.SelectedItems.Count < 1)
            {
                AddRec.IsEnabled = true;
                DelRec.IsEnabled = false;
                ErrScan.IsEnabled = false;
                MoveUp.IsEnabled = false;
                MoveDown.IsEnabled = false;
                Merge.IsEnabled = false;
            }
            else if (ListBox.SelectedItems.Count < 2)
            {
                AddRec.IsEnabled = true;
                DelRec.IsEnabled = true;
                ErrScan.IsEnabled = true;
                MoveUp.IsEnabled = (ListBox.SelectedIndex != 0) && !Context.IsLiveTvMode;
                MoveDown.IsEnabled = (ListBox.SelectedIndex != ListBox.Items.Count - 1) && !Context.IsLiveTvMode;
                Merge.IsEnabled = false;
            }
            else
            {
                AddRec.IsEnabled = true;
                DelRec.IsEnabled = true;
                ErrScan.IsEnabled = ListBox.SelectedItems.Count > 1;
                MoveUp.IsEnabled = false;
                MoveDown.IsEnabled = false;
                Merge.IsEnabled = true;
            }

            // In live TV mode the add and move buttons are hidden, not collapsed, so the layout
            // keeps their space.
            AddRec.Visibility = Context.IsLiveTvMode ? Visibility.Hidden : Visibility.Visible;
            MoveUp.Visibility = Context.IsLiveTvMode ? Visibility.Hidden : Visibility.Visible;
            MoveDown.Visibility = Context.IsLiveTvMode ? Visibility.Hidden : Visibility.Visible;
        }

        private void ErrScan_Click(object sender, RoutedEventArgs e)
        {
            if (ListBox.SelectedItems != null)
            {
                // With several tracks, each selected track goes through the clone pre-check for
                // selected tracks and is then queued; a scan is started only when none is running,
                // so a running chain picks up the queued tracks itself.
                if (ListBox.SelectedItems.Count > 1)
                {
                    foreach (VideoTrack vt in ListBox.SelectedItems)
                    {
                        PreCheckForClonedTracksInScanList(vt, 2);
                        AddRecToScanList(Context.Project.VideoTracks.IndexOf(vt), true);
                    }
                    if (curTrackErrorScanId == -1)
                        NextErrorScan();

                    return;
                }


                // With one track, it is queued and the list refreshed; as above, a scan starts
                // only when none is running.
                AddRecToScanList(Context.Project.VideoTracks.IndexOf((VideoTrack)ListBox.SelectedItem), true);
                WindowsManager.RecordingsListUC.RefreshRecList();
                if (curTrackErrorScanId == -1)
                    NextErrorScan();
            }
        }

        /// <summary>
        /// Starts the scan of the next recording of the scan list; when the list is empty,
        /// polling looks for a recording to scan.
        /// </summary>
        private void NextErrorScan()
        {
            // The index is cleared first, so that PollProcess, which only acts when it is -1, can
            // choose a track when the queue is empty.
            curTrackErrorScanId = -1;
            if (scanList.Count == 0)
            {
                PollProcess();
                return;
            }
            // The queue is worked in order, first in first out; the track's project index becomes
            // the current scan index before it leaves the queue.
            curTrackErrorScanId = Context.Project.VideoTracks.IndexOf(scanList[0]);
            scanList.RemoveAt(0);
            // With demuxing turned on, the format thread runs first and then starts the error scan
            // thread itself.
            if (Context.LocalConfig.AnalyseOnErrorDoDemux)
                CreateThreadForFormat();
            else
                CreateThreadForErrorScan();
        }

        private void DelRecProcess(int ListBox_SelectedIndex, List<VideoTrack> delVtList)
        {
            // Tracks are removed by reference; the menu links are then updated, the project is
            // autosaved and undo is marked dirty.
            foreach (VideoTrack vt in delVtList)
            {
                Context.Project.VideoTracks.Remove(vt);
            }
            DiskMenu.UpdateMenuLinks();

            ProjectManager.DoAutosave();
            UndoController.Dirty = true;
        }

        public void DelRec_Click(object sender, RoutedEventArgs e)
        {
            int ListBox_SelectedIndex = ListBox.SelectedIndex;
            // The selection is copied into a new list before anything is removed, because removing
            // tracks from the project changes the selection that would otherwise be walked.
            DelRecProcess(ListBox_SelectedIndex, new List<VideoTrack>(ListBox.SelectedItems.Cast<VideoTrack>()));
            RefreshRecList();
            // The button is disabled after the refresh, since the deleted tracks were the
            // selection.
            DelRec.IsEnabled = false;
        }

        private void InitRecGui(int trackId)
        {
            if (curTrackPrepare != null)
            {
                curTrackPrepare.UpdateSelectedUiState();
            }
        }

        private void MoveUp_Click(object sender, RoutedEventArgs e)
        {
            // The index is taken before the refresh, which reassigns the source; setting index - 1
            // afterwards keeps the moved track selected, so a track at 3 moves to 2 and position 2
            // is selected.
            int index = ListBox.SelectedIndex;
            Context.Project.MoveVideoTrackInVideoTrackList(index, Project.MoveDirection.UP);
            ProjectManager.DoAutosave();
            RefreshRecList();
            ListBox.SelectedIndex = index - 1;
        }

        private void MoveDown_Click(object sender, RoutedEventArgs e)
        {
            int index = ListBox.SelectedIndex;
            Context.Project.MoveVideoTrackInVideoTrackList(index, Project.MoveDirection.DOWN);
            ProjectManager.DoAutosave();
            RefreshRecList();
            // As with moving up, the selection follows the track, so a track at 3 moves to 4 and
            // position 4 is selected.
            ListBox.SelectedIndex = index + 1;
        }

        private void AddRec_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Passes the selected track, or null when nothing is selected, to the event that hides
            // the cut list tooltip.
            Actions.FireEvent(Actions.eAction.HideCutlistTooltip, (ListBox.SelectedItem as VideoTrack));
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue == null)
                return;

            // Becoming visible clears the selection; becoming hidden selects the track under
            // analysis, and IndexOf gives -1 when there is none, which also clears the selection.
            if ((bool)e.NewValue == true)
            {
                ListBox.SelectedIndex = -1;
            }
            else if (Context.Project != null)
            {
                ListBox.SelectedIndex = Context.Project.VideoTracks.IndexOf(curTrackAnalyse);
            }
        }

        public bool ActiveProcessesRemaining()
        {
            // A pending or running error scan counts as an active process.
            return (
                (curTrackErrorScanId != -1)
            );
        }

        /// <summary>
        /// Adds the recordings of the given tracks' files to the project, with their metadata, and
        /// shows them. The scan state is reset to -1 and the analysis flags are cleared before
        /// polling begins.
        /// </summary>
        public void AddRecordings(List<VideoTrack> tracksToLoad)
        {
            Context.StatusBar.Text = Texts.StatusReadingMeta;
            Context.StatusBar.IsEnableAnimatedProgress = true;
            Context.StatusBar.Visibility = Visibility.Visible;

            // Only the file names are passed on; the returned list holds the tracks that were
            // added.
            List<VideoTrack> Tracks = ProjectManager.AddVideoTracks(tracksToLoad.Select(t => t.VideoFilename).ToArray());
            // If no metadata came back, the status bar's progress is hidden again.
            if (Tracks != null && Tracks.Count > 0)
            {
                if (loading == null)
                {
                    loading = new LoadingWnd();
                }
                // The loading window is set to indeterminate progress only, since adding gives no
                // percentage.
                loading.Mode = LoadingWnd.LoadingWindowMode.INDETERMINATE_ONLY;

                curTrackErrorScanId = -1;
                curTrackUpnpDownloadId = -1;

                hasRecordingListErrScan = false;
                hasRecordingListFormat = false;
                hasRecordingListMeta = false;

                // The list is refreshed before the metadata step, so the new tracks show before
                // polling for scans begins.
                RefreshRecList();

                GetMetaInformation();
            }
            else
            {
                // Without new tracks the status bar's progress is hidden again and no polling
                // starts.
                Context.StatusBar.IsEnableAnimatedProgress = false;
                Context.StatusBar.Visibility = Visibility.Hidden;
            }
        }

        public void GetMetaInformation()
        {
            // While the control is not loaded, the status bar is hidden and nothing else happens:
            // no timeline refresh, no polling, and the metadata flag is not set.
            if (!this.IsLoaded)
            {
                Context.StatusBar.IsEnableAnimatedProgress = false;
                Context.StatusBar.Visibility = Visibility.Hidden;
                return;
            }
            DoGetMetaInformation();
        }

        public void DoGetMetaInformation()
        {

            // The reading-metadata status shows only while the project has tracks; an empty
            // project clears and hides the status bar.
            if (Context.Project.VideoTracks.Count > 0)
            {
                Context.StatusBar.Text = Texts.StatusReadingMeta;
                Context.StatusBar.IsEnableAnimatedProgress = true;
                Context.StatusBar.Visibility = Visibility.Visible;
            }
            else
            {
                Context.StatusBar.Text = "";
                Context.StatusBar.IsEnableAnimatedProgress = false;
                Context.StatusBar.Visibility = Visibility.Hidden;
            }

            // The timeline is marked for a fresh build before it is refreshed; PollProcess then
            // looks for a track to scan, and only after that is the metadata flag set.
            TimelineGui.InitTimeline = true;
            TimelineGui.RefreshTimelineIfVisible(this);
            PollProcess();
            hasRecordingListMeta = true;
        }

        private void PollProcess()
        {
            // Import analysis is looked for only when enabled and no scan runs.
            if ((Context.LocalConfig.AnalyseOnImport) && (curTrackErrorScanId == -1))
            {
                foreach (VideoTrack t in Context.Project.VideoTracks)
                {
                    // Tracks whose file name contains "TORBENIX_Recording" are skipped during import
                    // analysis.
                    if (t.VideoFilename.Contains(@"TORBENIX_Recording"))
                        continue;

                    // Fully analysed tracks are skipped. The first track, in project order, whose
                    // error scan progress is 0 becomes the scan track and starts the thread chain,
                    // ending the loop. Tracks at 100 met before it get their analysis file saved,
                    // and tracks between 1 and 99 are passed over.
                    if (t.AnalyseInformation.AnalyseProgress >= 100)
                        continue;

                    if (t.AnalyseInformation.ErrorScanProgress == 0)
                    {
                        curTrackErrorScanId = Context.Project.VideoTracks.IndexOf(t);
                        doRefreshRecListOnly();
                        if (Context.LocalConfig.AnalyseOnErrorDoDemux)
                            CreateThreadForFormat();
                        else
                            CreateThreadForErrorScan();
                        break;
                    }
                    else if (t.AnalyseInformation.ErrorScanProgress == 100)
                    {
                        t.SaveAnalyseFile();
                    }
                }
            }

            // The error scan flag is read under a lock on this control.
            if (Context.LocalConfig.AnalyseOnImport 
                && this.IsVisible
                && (MediaSwitcher.CurrentSource != MediaSwitcher.eSource.Antenna)
                && new Func<bool>(delegate() { lock (this) return hasRecordingListErrScan; })())
            { // falls die Aufnahme nicht auf dem Timeline gerade abgespielt wird (liegt im Speicher)
                foreach (VideoTrack t in Context.Project.VideoTracks)
                {
                    int index = Context.Project.VideoTracks.IndexOf(t);

                    // A track is skipped only when both the current media index and the actual
                    // track index equal its position; for example, a track at 2 with indexes 2 and
                    // 3 is still saved.
                    if ((TORBENIX.Timeline.TimelineProperties.CurrentMediaIndex != index) || (TORBENIX.Timeline.TimelineProperties.ActualTrackIndex != index))
                    {
                        t.SaveAnalyseFile();
                    }
                }
            }
        }

        private void TryToPauseRunningErrorScan()
        {
            if (curTrackErrorScanId != -1) // ein ErrorScan läuft
            {
                // A pause is tried only when the curTrackTsHdPlus process is absent or has exited,
                // and the index is moved to pausedTrackErrorScanId only if reverting the online
                // scan mode succeeds.
                if (curTrackTsHdPlus == null || curTrackTsHdPlus.HasExited)
                {
                    if (RecordingsManager.TryToRevertOnlineScanMode())
                    {
                        pausedTrackErrorScanId = curTrackErrorScanId;
                        curTrackErrorScanId = -1; // error scan process will kill itself as we resume
                    }
                }
            }
        }

        public void KillPollProcess()
        {
            // Only the index is cleared. The scan thread reads it between its steps, so steps it
            // has not reached are skipped, and PollProcess may start a new scan afterwards.
            curTrackErrorScanId = -1;
        }

        public void RemoveAllTracksFromScanList()
        {
            if (Context.Project.VideoTracks.Count > 0)
                foreach (VideoTrack vt in Context.Project.VideoTracks)
                {
                    // With progress back at 0, PollProcess sees every track as unscanned again,
                    // apart from those it skips for other reasons.
                    vt.AnalyseInformation.ErrorScanProgress = 0;
                }
        }

        public void AddTracksForReErrorScan()
        {
            // Order matters: the current scan is dropped and all progress reset before tracks are
            // queued anew.
            WindowsManager.RecordingsListUC.KillPollProcess();
            //Rücksetzten derAnalyseEinträge
            WindowsManager.RecordingsListUC.RemoveAllTracksFromScanList();

            if (LastContentOfErrorScanGrid == null)
                Logger.dlogWarning("LastContentOfErrorScanGrid is null! Recordingslist.cs");

            // Tracks are queued only when neither the current source nor the grid's last content
            // is the antenna; Main queues the timeline tracks, Preview the preview tracks, and
            // null entries are skipped. Nothing here starts a scan.
            if ((LastContentOfErrorScanGrid != null) &&
                ((MediaSwitcher.CurrentSource != MediaSwitcher.eSource.Antenna) && (LastContentOfErrorScanGrid != MediaSwitcher.eSource.Antenna)))
            {
                switch (LastContentOfErrorScanGrid)
                {
                    case MediaSwitcher.eSource.Main:
                        foreach (VideoTrack t in VideoTracksTimeline)
                        {
                            if (t != null)
                                WindowsManager.RecordingsListUC.AddRecToScanList(Context.Project.VideoTracks.IndexOf(t), true);
                        }
                        break;

                    case MediaSwitcher.eSource.Preview:
                        foreach (VideoTrack t in VideoTracksPreview)
                        {
                            if (t != null)
                                WindowsManager.RecordingsListUC.AddRecToScanList(Context.Project.VideoTracks.IndexOf(t), true);
                        }
                        break;
                }
            }
        }

        private void CreateThreadForPrepare()
        {
            // Every worker thread is a background thread, so it does not keep the process alive.
            // It uses STA, as WPF objects need it, and the resource culture, so texts built on it
            // are in the program's language; the other thread factories below follow the same
            // pattern.
            Thread th = new Thread(new ThreadStart(ThreadForPrepare));
            th.SetApartmentState(ApartmentState.STA);
            th.IsBackground = true;
            th.CurrentCulture = Texts.Culture;
            th.CurrentUICulture = Texts.Culture;
            th.Name = "WelveRo_Rec_Prepare";
            th.Start();
        }

        private void ThreadForPrepare()
        {
            // Progress is posted to the UI thread before and after the work; SetProgress itself
            // refreshes the list.
            Dispatcher.BeginInvoke((Action)(() => SetProgress(0)), DispatcherPriority.Normal);
            Thread.Sleep(10);
            DoThreadForPrepare();
            Dispatcher.BeginInvoke((Action)(() => SetProgress(100)), DispatcherPriority.Normal);
        }

        private void DoThreadForPrepare()
        {
            // From this worker thread the call is marshalled to the UI thread and waits there.
            SetProgress(0);

            // All the preparing work is posted to the UI thread, because it reads the selection
            // and changes list, timeline and media state.
            Dispatcher.BeginInvoke((Action)(() =>
                {
                    curTrackPrepare = ListBox.SelectedItem as VideoTrack;

                    MediaSwitcher.CurrentSource = MediaSwitcher.eSource.NoSource;

                    //bad sectors fuer alle tracks identifizieren
                    if (curTrackPrepare != null)
                    {
                        foreach (VideoTrack vt in VideoTracksTimeline)
                        {
                            if (vt != null)
                            {
                                vt.UpdateBadSectorsInUi();
                                foreach (var br in vt.BadRectangles)
                                {
                                    Action showEvent = () => br.Visibility = Visibility.Visible;
                                    Action hideEvent = () => br.Visibility = Visibility.Hidden;

                                    // The end of each bad sector, parsed as an unsigned number,
                                    // becomes the show time, and the hide time lies one bad-frame
                                    // duration later; for example, Stop 5000 and
                                    // BadFrameDurationMs 40 give show at 5000 and hide at 5040. A
                                    // failed parse leaves 0.
                                    uint.TryParse(br.Stop.ToString(), out br.Event);
                                    br.ShowAction = showEvent;
                                    br.HideAction = hideEvent;
                                    EventMgrAdd(br.Event, vt.Chapters.RenderEventName, showEvent);
                                    EventMgrAdd(br.Event + curTrackPrepare.BadFrameDurationMs, vt.Chapters.RenderEventName, hideEvent);
                                }
                            }
                        }

                        // The timeline track list is emptied once all its bad sectors have been
                        // registered.
                        VideoTracksTimeline.Clear();
                    }

                    // Without a selected track nothing more is prepared; the bad sector step above
                    // was also skipped.
                    if (curTrackPrepare == null)
                        return;

                    curTrackPrepare.AnalyseInformation.IdleDataTimeout = 0;

                    SetProgress(0);
                    // Selection and project membership are set to match the prepared track before
                    // its metadata is read and analysis starts.
                    if (curTrackPrepare != (VideoTrack)ListBox.SelectedItem)
                    {
                        ListBox.SelectedIndex = ListBox.Items.IndexOf(curTrackPrepare);
                    }

                    if (!Context.Project.VideoTracks.Contains(curTrackPrepare))
                    {
                        Context.Project.VideoTracks.Add(curTrackPrepare);
                    }


                    SetProgress(60);

                    GetMetaInformation();

                    if (loading != null)
                        loading.Topmost = false;
                    CreateThreadForAnalyse();

                    TimelineGui.CurrentPositionHasChanged(0, true);

                    Dispatcher.BeginInvoke((Action)(() => SetProgress(100)), DispatcherPriority.Normal);

                    MediaSwitcher.TrySetTimelineSourceForCurrentTrack();
                    // The timeline's media index is set to the list position of the selected item,
                    // after the source has been set for the current track.
                    TORBENIX.Timeline.TimelineProperties.CurrentMediaIndex = ListBox.Items.IndexOf(ListBox.SelectedItem);

                }), DispatcherPriority.Normal);
        }

        private void CreateThreadForAnalyse()
        {
            Thread th = new Thread(new ThreadStart(ThreadForAnalyse));
            th.SetApartmentState(ApartmentState.STA);
            th.IsBackground = true;
            th.CurrentCulture = Texts.Culture;
            th.CurrentUICulture = Texts.Culture;
            th.Name = "WelveRo_Rec_Analyse";
            th.Start();
        }

        private void ThreadForAnalyse()
        {

            // Progress before and after comes from the prepared track's analysis progress; the
            // list is then refreshed and its current item set to the first.
            Dispatcher.BeginInvoke((Action)(() => SetProgress(curTrackPrepare.AnalyseInformation.AnalyseProgress)), DispatcherPriority.Normal);
            Thread.Sleep(10);
            DoThreadForAnalyse();
            Dispatcher.BeginInvoke((Action)(() => SetProgress(curTrackPrepare.AnalyseInformation.AnalyseProgress)), DispatcherPriority.Normal);

            Dispatcher.BeginInvoke((Action)(() =>
            {
                ListBox.Items.Refresh();
                ListBox.Items.MoveCurrentToFirst();
            }), DispatcherPriority.Normal);
        }

        private void DoThreadForAnalyse()
        {
            // Only one analysis form is used at a time; if one is active, this thread does
            // nothing.
            if (TimelineFormBase.ActiveTimelineForm != null)
                return;

            Exception formAnalyseEx = null;

            try
            {
                TimelineFormBase tf = new TimelineFormBase(curTrackPrepare);
                tf.RenderDecompressor = new Decoder(tf.RenderSource);
                tf.RenderDecompressor.UseBuffering = false;

                // The form is registered as active only once the decoder reports the source as
                // opened, polled every 50 ms.
                while (tf.RenderDecompressor.State != Decoder.SourceState.Opened)
                {
                    Thread.Sleep(50);
                }

                TimelineFormBase.ActiveTimelineForm = tf;
                tf.Analyse();
            }
            catch (Exception ex)
            {
                formAnalyseEx = ex;
            }
            finally
            {
                // The active form is always cleared and its player closed, even when the analysis
                // fails. A failure is then logged with its message only: thrown on this thread, it
                // would end the program.
                TimelineFormBase tf = TimelineFormBase.ActiveTimelineForm;
                TimelineFormBase.ActiveTimelineForm = null;
                if (tf != null)
                    tf.ClosePlayer();
                if (formAnalyseEx != null)
                    Logger.dlogError("Exception in Timeline Analyse! Exception: " + formAnalyseEx.Message);
            }
        }

        private void CreateThreadForFormat()
        {
            Thread th = new Thread(new ThreadStart(ThreadForFormat));
            th.SetApartmentState(ApartmentState.STA);
            th.IsBackground = true;
            th.CurrentCulture = Texts.Culture;
            th.CurrentUICulture = Texts.Culture;
            th.Name = "WelveRo_Rec_Format";
            th.Start();
        }

        private void ThreadForFormat()
        {
            // The format check runs on this thread and then hands the track on to a new error scan
            // thread.
            DoThreadForFormat();
            CreateThreadForErrorScan();
        }

        private void DoThreadForFormat()
        {
            // The static demux flag is set only around this track's format check.
            TSParser.DemuxOnFormatCheck = true;
            // The track comes from the current scan index, which NextErrorScan or PollProcess set
            // before this thread started.
            curTrackPrepare = Context.Project.VideoTracks[curTrackErrorScanId];
            new VideoTrackFormCheckExtension().DoVideoTrackFormCheck(curTrackPrepare);
            Dispatcher.BeginInvoke((Action)(() => 
                {
                    // The demux entry is set on the UI thread; a track without a process list is
                    // logged and left as it is.
                    if (curTrackPrepare.AnalyseInformation.ProcessCheck == null)
                    { 
                        Logger.dlogError("ProcessCheck is Null!"); 
                        return; 
                    } 
                    curTrackPrepare.AnalyseInformation.ProcessCheck[(int)Processes.Demux] = true;
                }), DispatcherPriority.Normal);
            TSParser.DemuxOnFormatCheck = false;
        }

        #region ErrorScan (DoThreadForErrorScan)
        private void CreateThreadForErrorScan()
        {
            Thread th = new Thread(new ThreadStart(ThreadForErrorScan));
            th.SetApartmentState(ApartmentState.STA);
            th.IsBackground = true;
            th.CurrentCulture = Texts.Culture;
            th.CurrentUICulture = Texts.Culture;
            th.Name = "WelveRo_Rec_ErrorScan";
            th.Start();
        }

        private void ThreadForErrorScan()
        {
            // In antenna mode the thread ends at once and NextErrorScan is not reached, so no
            // further track is taken.
            if (MediaSwitcher.CurrentSource == MediaSwitcher.eSource.Antenna)
            {
                return;
            }

            Dispatcher.BeginInvoke((Action)(() => SetProgress(0)), DispatcherPriority.Normal);
            Thread.Sleep(10);
            DoThreadForErrorScan();
            Dispatcher.BeginInvoke((Action)(() => SetProgress(curTrackAnalyse == null ? 0 : curTrackAnalyse.AnalyseInformation.ErrorScanProgress)), DispatcherPriority.Normal);

            // The chain goes on from the UI thread: the list is refreshed and the next queued
            // track, if any, is started.
            Dispatcher.BeginInvoke((Action)(() =>
            {
                ListBox.Items.Refresh();
                NextErrorScan();
            }), DispatcherPriority.Normal);
        }

        private void DoThreadForErrorScan()
        {
            SetProgress(0);
            // The scan waits 5 seconds before it begins.
            Thread.Sleep(5000);

            VideoTrack curTrackUpnpDownload = null;

            // The track is looked up on the UI thread, which this thread waits for.
            Dispatcher.Invoke((Action)(() => { curTrackUpnpDownload = (curTrackErrorScanId != -1 && curTrackErrorScanId < Context.Project.VideoTracks.Count) ? Context.Project.VideoTracks[curTrackErrorScanId] : null; }), DispatcherPriority.Normal);

            Thread.Sleep(250);

            if (curTrackUpnpDownload != null)
            {
                // A track without a process list gets a download step first, with progress
                // computed as a ceiling percentage; for example, 1,500 of 4,000 bytes gives 37.5,
                // shown as 38.
                if (curTrackUpnpDownload.AnalyseInformation.ProcessCheck == null) //UPnP-Files
                {
                    curTrackUpnpDownload.AnalyseInformation.ImportProgress = 0;

                    VideoTrackFormCheckExtension formCheck = new VideoTrackFormCheckExtension();

                    formCheck.UpnpDownloadInfo(new VideoTrackFormCheckExtension.UpnpDownloadInfoFunc(delegate(long totalRead, long totalLength)
                    {
                        int percentage = (int)Math.Ceiling((double)totalRead / Convert.ToDouble(totalLength) * 100);
                        SetProgress(percentage);
                    }));
                }

                Dispatcher.BeginInvoke((Action)(() => SetProgress(0)), DispatcherPriority.Normal);
                Thread.Sleep(10);
            }

            // The scan index is read again on the UI thread just before scanning, since
            // KillPollProcess or a pause may have cleared it or the project list may have shrunk;
            // the scan itself runs on this worker thread.
            if (curTrackErrorScanId != -1)
            {
                Thread.Sleep(100);

                Dispatcher.Invoke((Action)(() =>
                    {
                        if ((curTrackErrorScanId != -1) && curTrackErrorScanId < Context.Project.VideoTracks.Count)
                        {
                            curTrackAnalyse = Context.Project.VideoTracks[curTrackErrorScanId];
                        }
                        else
                        {
                            curTrackAnalyse = null;
                        }
                    }), DispatcherPriority.Normal);

                Thread.Sleep(10);
                if (curTrackAnalyse != null)
                    curTrackAnalyse.ErrorScan();
            }
            


            // After the scan the track is looked up once more the same way, and its error scan
            // progress is reported.
            if (curTrackErrorScanId != -1)
            {
                Thread.Sleep(100);
                Dispatcher.Invoke((Action)(() =>
                    {
                        if ((curTrackErrorScanId != -1) && curTrackErrorScanId < Context.Project.VideoTracks.Count)
                        {
                            curTrackAnalyse = Context.Project.VideoTracks[curTrackErrorScanId];
                        }
                        else
                        {
                            curTrackAnalyse = null;
                        }
                    }), DispatcherPriority.Normal);
                Thread.Sleep(10);
                if (curTrackAnalyse != null)
                    SetProgress(curTrackAnalyse.AnalyseInformation.ErrorScanProgress);
            }
        }

        private void SetProgress(int percent)
        {
            // From a worker thread the refresh runs through Dispatcher.Invoke, which waits until
            // it is done; on the UI thread it runs directly.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.Invoke(new delRefresh(doRefreshRecListOnly));
                return;
            }
            doRefreshRecListOnly();
        }
        #endregion ErrorScan (DoThreadForErrorScan)

        #region PreCheck Clones
        private void PreCheckForClonedTracksInScanList(VideoTrack unscanedTrack, int mode)
        {
            // Mode 1 checks every project track and mode 2 the selected tracks, both only when the
            // source is not the antenna and the grid last showed Main or Preview, which are
            // handled alike; any other mode checks the given track alone.
            switch (mode)
            {
                case 1: //all Tracks
                    if (MediaSwitcher.CurrentSource != MediaSwitcher.eSource.Antenna)
                    {
                        if (LastContentOfErrorScanGrid == MediaSwitcher.eSource.Main)
                        {
                            foreach (VideoTrack vt in Context.Project.VideoTracks)
                            {
                                CheckForClonedTracksInScanList(vt, 0);
                            }
                        }
                        else if (LastContentOfErrorScanGrid == MediaSwitcher.eSource.Preview)
                        {
                            foreach (VideoTrack vt in Context.Project.VideoTracks)
                            {
                                CheckForClonedTracksInScanList(vt, 0);
                            }
                        }
                    }
                    break;
                case 2: //selectedTracks
                    if (MediaSwitcher.CurrentSource != MediaSwitcher.eSource.Antenna)
                    {
                        if (LastContentOfErrorScanGrid == MediaSwitcher.eSource.Main)
                        {
                            foreach (VideoTrack vt in ListBox.SelectedItems)
                            {
                                CheckForClonedTracksInScanList(vt, 0);
                            }
                        }
                        else if (LastContentOfErrorScanGrid == MediaSwitcher.eSource.Preview)
                        {
                            foreach (VideoTrack vt in ListBox.SelectedItems)
                            {
                                CheckForClonedTracksInScanList(vt, 0);
                            }
                        }
                    }
                    break;
                default: //single track
                    CheckForClonedTracksInScanList(unscanedTrack, 0);
                    break;
            }
        }

        private void CheckForClonedTracksInScanList(VideoTrack unscanedTrack, int mode)
        {
            // Nothing is done while the project has at most one track.
            if (Context.Project.VideoTracks.Count <= 1)
                return;

            switch (mode)
            {
                case 0:
                    if (unscanedTrack.UnscannedClonedTrack.Count > 0) //ein Clon für den Track ist vorhanden
                    {
                        //alle Clone werden neu gestartet
                        bool toRemove = false;
                        // ListBox.Items is only edited while the list holds its items itself (a
                        // bound list takes no edits); otherwise an error is logged.
                        if (ListBox.ItemsSource == null)
                        {
                            // The clone list is copied, because each clone is removed from it
                            // inside the loop; each clone first has its own clones cleared
                            // recursively.
                            foreach (VideoTrack vtTarget in new List<VideoTrack>(unscanedTrack.UnscannedClonedTrack))
                            {
                                CheckForClonedTracksInScanList(vtTarget, 1);

                                int index = Context.Project.VideoTracks.IndexOf(vtTarget);
                                if (index != -1)
                                {
                                    // With at most one list item the whole method returns, leaving
                                    // the remaining clones in the track's clone list.
                                    if (ListBox.Items.Count <= 1)
                                        return;

                                    int ElementsToRemove = 0;
                                    foreach (VideoTrack vt in ListBox.Items)
                                        if (vt == vtTarget) 
                                            ElementsToRemove++;

                                    // Exactly one entry of the clone is kept in the list: a single
                                    // occurrence is removed, otherwise all but the first are; for
                                    // example, 3 occurrences lead to 2 removals.
                                    if (ElementsToRemove <= 1)
                                        ListBox.Items.Remove(vtTarget);
                                    else
                                    {
                                        List<VideoTrack> TempItems = ListBox.Items.Cast<VideoTrack>().OrderBy(track => Authoring.VideoTrackComparer.TRACK_ID_ORDER(track)).ToList();
                                        
                                        var range = from item in TempItems
                                                       where item == vtTarget
                                                       select item;

                                        List<VideoTrack> toDelete = range.ToList();
                                        toDelete.RemoveAt(0);

                                        foreach (var trackToDel in toDelete)
                                        {
                                            ListBox.Items.Remove(trackToDel);
                                        }
                                    }
                                    toRemove = true;
                                }
                                unscanedTrack.UnscannedClonedTrack.Remove(vtTarget);
                            }
                            // The list is refreshed once, after all clones are handled, and only
                            // if something was removed.
                            if (toRemove)
                            {
                                doRefreshRecListOnly();
                            }
                        }
                        else
                        {
                            Logger.dlogError("Invalid Item List Source at Error Scan!");
                        }
                    }
                    else
                    {
                        if (ListBox.ItemsSource == null)
                        {
                            // A track without clones is removed from the list when it is in the
                            // project and its index is inside the list's item count.
                            int index = Context.Project.VideoTracks.IndexOf(unscanedTrack);
                            if ((index != -1) && (index < ListBox.Items.Count))
                            {
                                ListBox.Items.Remove(unscanedTrack);
                                doRefreshRecListOnly();
                            }
                        }
                        else
                        {
                            Logger.dlogError("Invalid Item List Source at Error Scan!");
                        }
                    }
                    break;

                case 1:
                    if (ListBox.ItemsSource == null)
                    {
                        // Mode 1 works depth first: clones of clones are removed before the track
                        // itself.
                        if (unscanedTrack.UnscannedClonedTrack.Count > 0)
                        {
                            foreach (VideoTrack vtTarget in new List<VideoTrack>(unscanedTrack.UnscannedClonedTrack))
                            {
                                CheckForClonedTracksInScanList(vtTarget, 1);
                                unscanedTrack.UnscannedClonedTrack.Remove(vtTarget);
                            }
                        }

                        int index = Context.Project.VideoTracks.IndexOf(unscanedTrack);
                        if ((index != -1) && (index < ListBox.Items.Count))
                        {
                            ListBox.Items.Remove(unscanedTrack);
                        }
                    }
                    else
                    {
                        Logger.dlogError("Invalid Item List Source at Error Scan!");
                    }
                    break;
            }
        }
        #endregion PreCheck Clones

        private void MergeRec(object sender, RoutedEventArgs e)
        {
            Dialog.Button dr = Dialog.ShowDialog(Texts.MergeRecordings, Texts.MergeRecordingsDescription, Dialog.Icon.QUESTION, Dialog.ButtonType.YesNo);
            if (dr == Dialog.Button.YES)
            {
                // The positions and the sorted tracks are taken before the merge removes the
                // selected tracks from the project.
                VideoTrack firstTrack = ((VideoTrack)ListBox.SelectedItems[0]);
                List<int> positions = ListBox.SelectedItems.Cast<VideoTrack>().Select(x => Context.Project.VideoTracks.IndexOf(x)).OrderBy(x => x).ToList();
                List<VideoTrack> sortedVideoTracks = ListBox.SelectedItems.Cast<VideoTrack>().OrderBy(x => Context.Project.VideoTracks.IndexOf(x)).ToList();

                // The project manager joins the recordings into one file, in place of them.
                VideoTrack vt = ProjectManager.DoMergeRecordings(new VideoTrackList(sortedVideoTracks));
                vt.AnalyseInformation.IsMergedTrack = true;
                vt.MergedTracks = sortedVideoTracks.ToList();

                vt.MetaTitle = firstTrack.MetaTitle;
                vt.BeginTime = firstTrack.BeginTime;
                // Every process entry is set to true, the value DoThreadForFormat sets for Demux
                // once that step has run; the list length comes from Constants.ProcessesArrayLen.
                vt.AnalyseInformation.ProcessCheck = new ObservableCollection<bool?>(Enumerable.Repeat((bool?)true, Constants.ProcessesArrayLen));

                HandlingRecXmlFiles.UpdateCutListAndChapters(vt);

                // The merged track is moved to the lowest position computed for the selected
                // tracks.
                Context.Project.VideoTracks.Remove(vt);
                // For example, selected tracks at 4 and 2 give positions [2, 4], so the merged
                // track goes to 2.
                Context.Project.VideoTracks.Insert(positions.First(), vt);
                DiskMenu.UpdateMenuLinks();
                RefreshRecList();
	        }
        }

        private void SplitRec(object sender, RoutedEventArgs e)
        {
            VideoTrack vt = ((VideoTrack)ListBox.SelectedItem);

            if(vt == null)
                return;

            // The split runs inside an edit context action of the merge-or-split type, and the
            // list is refreshed afterwards.
            TORBENIX.Authoring.EditContextActions.CustomAction(new System.Action(() =>
                    {
                        ProjectManager.DoSplitRecording(vt);
                    }), TORBENIX.Authoring.EditContextActions.BrickCreationType.MergeOrSplitt);
            RefreshRecList();
        }

        #region Methoden für Timer 

        private void captureMouseTimer_Tick(object sender, EventArgs e)
        {
            // A released button ends the resize, so a drag whose mouse-up lands outside the handle
            // still stops.
            if (Mouse.LeftButton == MouseButtonState.Released)
            {
                stopTimerForResize();
                return;
            }

            curPt = Mouse.GetPosition(InfoBoxText);
            // For example, with minHeight 40 and a control 700 high (maxHeight 530), a mouse Y of
            // 600 gives a row height of 530.
            if (minHeight >= curPt.Y)
                curPt.Y = minHeight;
            else if (maxHeight <= curPt.Y)
                curPt.Y = maxHeight;

            RowInfoBox.Height = new GridLength(curPt.Y);
        }

        private void startTimerForResize()
        {
            // The bounds are taken once, when the drag starts, so a change of the control's height
            // during the drag is not seen.
            minHeight = Resize.MinHeight;
            maxHeight = ActualHeight - 170;

            timerForResize = new System.Windows.Threading.DispatcherTimer();
            timerForResize.Interval = TimeSpan.FromMilliseconds(Constants.uiTimerInterval);

            timerForResize.Tick += new EventHandler(captureMouseTimer_Tick);
            timerForResize.Start();
        }

        private void stopTimerForResize()
        {
            // The null check covers a mouse-up that comes before any mouse-down has created the
            // timer.
            if (timerForResize != null)
                timerForResize.Stop();
        }
        #endregion

        #region ResizeHandler
        /// <summary>
        /// Mouse down on resize handle
        /// </summary>
        private void Resize_MouseDown(object sender, MouseButtonEventArgs e)
        {
            startTimerForResize();
        }

        /// <summary>
        /// Mouse up on resize handle
        /// </summary>
        private void Resize_MouseUp(object sender, MouseButtonEventArgs e)
        {
            stopTimerForResize();
        }
        #endregion

        #endregion Methods
    }
}
