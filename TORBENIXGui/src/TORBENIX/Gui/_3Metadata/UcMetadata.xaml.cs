using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using TORBENIX.Basics;
using TORBENIX.GuiBasics;
using TORBENIX.Gui._2Recordings;
using TORBENIX.Projects;
using TORBENIX.Services;
using TORBENIX.Conversion;

namespace TORBENIX.Gui._3Metadata
{
	public partial class UcMetadata : UserControl
	{
		private System.Windows.Threading.DispatcherTimer timer;
		public bool doNotSave;
		
		/// <summary>
		/// The recordings list of the project beside the box of the recording selected in it: a
		/// change of the selection keeps the box's fields with the recording shown before and
		/// shows the one selected. The recordings column takes the width it was saved with.
		/// </summary>
		public UcMetadata()
		{
			InitializeComponent();
			recordingsList.selectedModelList = new TagData();
			recordingsList.ListBox.SelectionChanged += (sender, e) =>
			{
				metadataBox.SaveMetaToRecording();
				metadataBox.LoadMetaFromCurRecording();
				DoUpdateRecListByTimer();
			};
			double width = new ProgramPreferences().RecordingColumnWidth;
			if (width > 0) Column1.Width = new GridLength(width);
		}

		/// <summary>
		/// The recording the box shows, and the box.
		/// </summary>
		private VideoTrack mRecording
		{
			get { return metadataBox.Recording; }
		}

		private MetadataBox recordingBox
		{
			get { return metadataBox; }
		}

		/// <summary>
		/// Once bgWorker.RunningJob is set, the timer is stopped and dropped; otherwise the timer is
		/// re-armed.
		/// </summary>
		private void UpdateRecListByTimer(object sender, EventArgs e)
		{
			if (bgWorker.RunningJob != null)
			{
				timer.Stop();											// stoper timer
				timer = null;
				return;
			}
			DoUpdateRecListByTimer();
		}

		/// <summary>
		/// Only one timer runs, because any existing timer is stopped first. A new 45-second timer
		/// starts only when the list has entries and timestampChanged is set.
		/// </summary>
		private void DoUpdateRecListByTimer()
		{
			if (recordingsList.getCount() == 0) return;
			if (timer != null) timer.Stop();
			if (mRecording == null || mRecording.timestampChanged == false) return;
			timer = new System.Windows.Threading.DispatcherTimer();
			timer.Tick += new EventHandler(UpdateRecListByTimer);
			timer.Interval = new TimeSpan(0, 0, 45);
			timer.Start();
		}

		public void VisibilityChanged(Visibility v)
		{
			metadataBox.Visibility = v;
		}

		/// <summary>
		/// Only file drops are handled. Files whose exact path is already a source are skipped.
		/// After adding, the last source is selected, the graph's filters are freed and a
		/// collection is forced.
		/// </summary>
		private void UserControl_Drop(object sender, DragEventArgs e)
		{
			bool isFileDrop = false;

			foreach (string mKey in e.Data.GetFormats()) if (mKey == DataFormats.FileDrop) isFileDrop = true;

			if (isFileDrop == false || recordingBox.Recording == null)
				return;

			DataObject mDataObject = (DataObject)e.Data;
			var mStringCollection = mDataObject.GetFileDropList();
			string[] files = new string[mStringCollection.Count];
			mStringCollection.CopyTo(files, 0);

			Grabber mGrabber = new Grabber();
			for (int i = 0; i < files.Length; i ++)
			{
				bool found = false;
				foreach (RecordingSource mSource in recordingBox.Recording.sources)
				{
					if (mSource.fileName == files[i]) found = true;
				}
				if (found) continue;
				try
				{
					recordingBox.Recording.addSource(mGrabber.demux(files[i]));
				}
				catch (ApplicationException)
				{
					// ffmpeg could not read it: no recording, left out
				}
			}
			recordingBox.displayImg();
			recordingsList.selectForced();

			mRecording.tmdbLoadMetaData("film");
            metadataBox.SrcFileList.SelectedIndex = recordingBox.Recording.sources.Count - 1;

			// Dispose of the resources (if any) associated with graph.
			GU.DsUtils.FreeAllFilters(mGrabber.mGraphBuilder);
			GC.Collect();
		}

		/// <summary>
		/// Shown, the list holds the project's recordings.
		/// </summary>
		private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			if (IsVisible && Context.Project != null)
				recordingsList.RefreshRecList();
		}
	}
}
