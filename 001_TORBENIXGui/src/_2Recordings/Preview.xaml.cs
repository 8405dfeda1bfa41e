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
using GuiBasics;

namespace TORBENIX.Gui._2Recordings
{
	/// <summary>
	/// Interaction logic for Preview.xaml
	/// </summary>

	public partial class Preview : UserControl
	{
		PreviewFullscreen fullscreenControl = null;
		int nextPlayClickDelay;
		/// <summary>
		/// Static, so the time of the last play click is shared by every Preview instance rather
		/// than kept per control.
		/// </summary>
		static DateTime lastPlayClick;
		private string _currLoadedRecKey;
		private Timestamp _videoTimelineOffset;
		private Timestamp _lastPlaybackStartime;
		private bool _playbackStopped;
		/// <summary>
		/// Each Preview instance creates its own lock object, so locking on it only orders work
		/// within this one control, not across instances.
		/// </summary>
		object _playerLock = new object();
		private PreviewFullscreen previewFullscreen;

		private double currentOsdFallbackOpacity;

		#region FULLSCREEN PARAMS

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
            // All setup runs through startUp; the constructor itself does nothing else.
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
	}
}
