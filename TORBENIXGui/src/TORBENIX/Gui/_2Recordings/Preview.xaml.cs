/*
 * A WPF control that shows a recording or a cut preview through a PreviewPlayer wrapping the
 * DirectShow player element. A 200 ms timer calls RefreshControls, which syncs the slider, the
 * play button, the fullscreen OSD and the recordings list's button bar with the player. The slider
 * and play button drive the player, and each change is followed by a refresh. Fullscreen moves the
 * player element into a PreviewFullscreen window, and LeaveFullscreen moves it back.
 */
using System;
using System.Collections.Generic;
using TORBENIX.Basics;
using TORBENIX.Projects;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WPFMediaKit.DirectShow.Controls;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using WPFMediaKit.DirectShow.MediaPlayers;
using TORBENIX.Conversion;
using TORBENIX.GuiBasics;
using TORBENIX.AppLogic;

namespace TORBENIX.Gui._2Recordings
{
	/// <summary>
	/// Interaction logic for Preview.xaml
	/// </summary>

	public partial class Preview : UserControl
	{
		PreviewFullscreen fullscreenControl = null;
		int nextPlayClickDelay;
		static DateTime lastPlayClick;
		private string _currLoadedRecKey;
		private Timestamp _videoTimelineOffset;
		private Timestamp _lastPlaybackStartime;
		private bool _playbackStopped;
		object _playerLock = new object();
		/// <summary>
		/// Non-null only while the player element sits in the fullscreen window; RefreshControls
		/// checks it before refreshing that window's OSD.
		/// </summary>
		private PreviewFullscreen previewFullscreen;

		private double currentOsdFallbackOpacity;

		#region FULLSCREEN PARAMS

		/// <summary>
		/// Set while fullscreen is open, so a second click cannot create another window.
		/// </summary>
		private bool isPreviewFullscreen;
		
		private Thickness fs_mainGrid_Margin;
		private Visibility fs_previewPlayer_TitleBarVisibility;

		private object fs_ucRecordings_previewBox_rowProperty;
		private object fs_ucRecordings_previewBox_columnProperty;
		private object fs_ucRecordings_previewBox_rowSpanProperty;
		private object fs_ucRecordings_previewBox_columnSpanProperty;
		private Visibility fs_previewPlayer_osdButtons_Visibility;
		private Visibility fs_mainHeader_visibility;
		private Visibility fs_mainHeaderBg_visibility;
		private Visibility fs_ucRecordings_timelineBox_visibility;
		private Visibility fs_ucRecordings_definitionsBox_visibility;
		private Brush fs_previewPlayer_previewAreaGrid_Background;
		private Style fs_previewBox_style;
		private WindowState fs_windowState;

		#endregion


		public Preview()
		{
            startUp();
        }

		private bool _lastPlayerWasPreview;
		public bool _inPreviewMode;
		private bool _inPreviewBeforeCut;
        private List<CutArea> _cutPreviewCutList;
		private string _lastPreviewFile;

		DateTime _lastKeyDown;
        
		bool _mouseDown;

		private bool loopKeyThreadAlive;
		private DispatcherTimer timerMouseMove;

		/// <summary>
		/// What the preview hands to its player and reads from it.
		/// </summary>
		public PreviewPlayer MediaPlayer { get; private set; }
		public double MarkIn;
		public double MarkOut;
		public VideoContent MarkPreviewMark;
		private DispatcherTimer timerPosition;
		/// <summary>
		/// True only while RefreshControls writes the slider, so Slider_ValueChanged can tell those
		/// writes from user drags.
		/// </summary>
		private bool refreshingSlider;

		private void startUp()
		{
			InitializeComponent();
			// Must follow InitializeComponent, because the player element only exists after it.
			MediaPlayer = new PreviewPlayer(player.DShowNET);
			// A DispatcherTimer ticks on the UI thread, so RefreshControls can touch controls
			// directly.
			timerPosition = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(200) };
			timerPosition.Tick += (sender, e) => RefreshControls();
			timerPosition.Start();
		}

		/// <summary>
		/// The recording selected in the recordings list.
		/// </summary>
		public void ShowRecording(VideoTrack recording)
		{
			MediaPlayer.Load(recording);
			MarkPreviewMark = VideoContent.Nopreview;
			RefreshControls();
		}

		/// <summary>
		/// The preview of the cuts, from the definitions list.
		/// </summary>
		public void ShowCutPreview()
		{
			// The mark only changes on a successful load; on failure it keeps its previous value.
			if (MediaPlayer.LoadCutPreview())
				MarkPreviewMark = VideoContent.Preview;
			RefreshControls();
		}

		/// <summary>
		/// Shows the player's position and state, here and in the fullscreen window, and tells the
		/// definitions list of the position.
		/// </summary>
		internal void RefreshControls()
		{
			// Stores the position before the slider reads Position.
			MediaPlayer.StorePosition();
			// Setting Slider.Value raises ValueChanged; without this flag the handler would seek
			// the player back to the position just read.
			refreshingSlider = true;
			// Maximum is set first because the slider clamps Value to Maximum: with an old maximum
			// of 10, a new duration of 600 and position 300, setting Value first would clamp it to
			// 10.
			Slider.Maximum = MediaPlayer.Duration;
			Slider.Value = MediaPlayer.Position;
			refreshingSlider = false;
			BtnPlay.Content = MediaPlayer.Player.IsPlaying ? "Pause" : "Play";
			if (previewFullscreen != null)
				previewFullscreen.RefreshOsd();
			if (Current.Main.Recordings.List != null)
				Current.Main.Recordings.List.ButtonBarRefresh();
		}

		private void BtnPlay_Click(object sender, RoutedEventArgs e)
		{
			MediaPlayer.PlayPause();
			RefreshControls();
		}

		private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			// The event can fire while InitializeComponent sets up the slider, before MediaPlayer
			// is assigned.
			if (refreshingSlider || MediaPlayer == null)
				return;
			MediaPlayer.Position = Slider.Value;
			RefreshControls();
		}

		/// <summary>
		/// The player moves into the fullscreen window and the buttons here hide, until the window
		/// closes (LeaveFullscreen).
		/// </summary>
		private void BtnFullscreen_Click(object sender, RoutedEventArgs e)
		{
			if (isPreviewFullscreen)
				return;
			isPreviewFullscreen = true;
			fs_previewPlayer_osdButtons_Visibility = osdButtons.Visibility;
			osdButtons.Visibility = Visibility.Collapsed;
			// An element can have only one parent, so the player must leave this grid before it
			// joins the fullscreen grid.
			previewAreaGrid.Children.Remove(player);
			previewFullscreen = new PreviewFullscreen(this);
			// Inserting at index 0 puts the video under the fullscreen window's other children.
			previewFullscreen.VideoPreviewGrid.Children.Insert(0, player);
			previewFullscreen.RefreshOsd();
			previewFullscreen.Show();
		}

		internal void LeaveFullscreen()
		{
			// Requires a fullscreen window to be open, since previewFullscreen is dereferenced
			// here.
			previewFullscreen.VideoPreviewGrid.Children.Remove(player);
			previewAreaGrid.Children.Add(player);
			osdButtons.Visibility = fs_previewPlayer_osdButtons_Visibility;
			// Clearing this stops RefreshControls from refreshing the closed window, and lets a
			// later click open a new one.
			previewFullscreen = null;
			isPreviewFullscreen = false;
		}
	}
}
