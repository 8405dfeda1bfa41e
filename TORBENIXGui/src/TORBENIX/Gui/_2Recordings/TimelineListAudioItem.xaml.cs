/*
 * User control holding an AudioTrack, plus fields for a grid, a track icon and name, and a
 * playback icon and check box.
 */
using System.Windows;
using System.Windows.Controls;
using TORBENIX.Basics;
using TORBENIX.Projects;
using TORBENIX.Conversion;
using System.Windows.Threading;
using TORBENIX.Function;
using TORBENIX.Timeline;
using TORBENIX.Localize;
using TORBENIX.Gui;

namespace TORBENIX.Gui._2Recordings
{
	/// <summary>
	/// Interaction logic for TimelineListAudioItem.xaml
	/// </summary>
	public class TimelineListAudioItem : UserControl
	{
		private AudioTrack Track_;

		internal Grid LayoutGrid;
		internal Image TrackIcon;
		internal TextBlock TrackName;
		internal Image PlaybackIcon;
		internal CheckBox PlaybackCheck;

		/// <summary>
		/// Auto-property with its own backing field, so assigning it leaves Track_ untouched.
		/// </summary>
		public AudioTrack Track { get; set; }
	}
}
