using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Threading;

using TORBENIX.Projects;
using System.Reflection;
using System.Resources;
using TORBENIX.Basics;
using TORBENIX.Localize;
using TORBENIX.Timeline;
using TORBENIX.GuiBasics;

using System.IO;
using System.Drawing;

namespace TORBENIX.Gui._2Recordings
{
	/// <summary>
	/// Interaction logic for PreviewFullscreen.xaml
	/// </summary>
	public partial class PreviewFullscreen : Window
	{
		private Storyboard sb;
		private DispatcherTimer _timer;

		private readonly Preview preview;

		public PreviewFullscreen(Preview preview)
		{
			InitializeComponent();
			this.preview = preview;
			Owner = Window.GetWindow(preview);
			sb = (Storyboard)FindResource("FadeOutOsd");
			// Once the OSD has faded, the mouse hides too.
			sb.Completed += (sender, e) =>
			{
				if (OSD.Opacity == 0)
					HideMouse();
			};
		}

		/// <summary>
		/// The times of the original and of the cut recording, and the sign of the cut preview.
		/// </summary>
		internal void RefreshOsd()
		{
			osdCurTime.Text = OsdTime(preview.MediaPlayer.OriginalPosition);
			osdCurTimeCutted.Text = OsdTime(preview.MediaPlayer.CutPosition);
			VideoPreviewImageCuttedSign.Visibility = preview.MediaPlayer.InPreviewMode ? Visibility.Visible : Visibility.Collapsed;
		}

		private static string OsdTime(double? seconds)
		{
			return seconds == null ? "--:--:--" : TimeSpan.FromSeconds(seconds.Value).ToString(@"hh\:mm\:ss\.ff");
		}

		// Handles Events

		private void VideoPlayerFullscreen_MediaEnded(object sender, RoutedEventArgs e)
		{
			// The end brings the on-screen controls back, as a mouse move does.
			Window_MouseMove(sender, null);
		}
		/// <summary>
		/// Every fade-out goes through the storyboard started here, controlled by this window.
		/// </summary>
		private void FadeOutOsd()
		{
			// hide OSD after interval

			sb.Begin(this, true);
		}
		private void Window_MouseMove(object sender, MouseEventArgs e)
		{
			// Any mouse movement brings the on-screen controls back.
			OSD.Visibility = Visibility.Visible;

			// Clearing the override restores the normal cursor, undoing any cursor set by
			// HideMouse.
			Mouse.OverrideCursor = null;

			// Stopping the running fade first makes the following Begin start it again from the
			// beginning, so the controls stay up for a full interval after each move.
			sb.Stop(this);

			// hide OSD after interval

			FadeOutOsd();
		}
		private void Window_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Key == Key.Escape)
				Close();
		}
		private void Minimize_Click(object sender, RoutedEventArgs e)
		{
			// This button closes the window instead of minimizing it.
			Close();
		}
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			Mouse.OverrideCursor = null;
			preview.LeaveFullscreen();
		}
		private void HideMouse()
		{
			System.Reflection.Assembly myAssembly;
			System.IO.Stream cursorStream;
			myAssembly = Assembly.GetExecutingAssembly();
			// The resource name is built from the "TORBENIX." prefix, Strings.InsertedIntoClassPath and
			// the file name, so it has to match how the cursor file is embedded.
			cursorStream = myAssembly.GetManifestResourceStream("TORBENIX." + Strings.InsertedIntoClassPath + "Cursor1.cur");

			// The embedded cursor replaces the cursor across the whole application until
			// OverrideCursor is cleared again.
			Mouse.OverrideCursor = new System.Windows.Input.Cursor(cursorStream);
			cursorStream.Dispose();
		}
		private void Window_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// The fade starts only when the window becomes visible and the cursor override is not
			// Cursors.None.
			if (IsVisible == true && !Cursors.None.Equals(Mouse.OverrideCursor))
			{
				// hide OSD after interval

				FadeOutOsd();
			}
		}
		private void BTN_Play_Click(object sender, RoutedEventArgs e)
		{
			preview.MediaPlayer.PlayPause();
			preview.RefreshControls();
		}
		private void BackStepBtn_Click(object sender, RoutedEventArgs e)
		{
			preview.MediaPlayer.Step(-1);
			preview.RefreshControls();
		}
		private void ForwardStepBtn_Click(object sender, RoutedEventArgs e)
		{
			preview.MediaPlayer.Step(1);
			preview.RefreshControls();
		}
		/// <summary>
		/// The frame at the position goes into the open project's folder, where the project list
		/// counts it.
		/// </summary>
		private void Screenshot_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				preview.MediaPlayer.SaveScreenshot();
			}
			catch (ApplicationException ex)
			{
				Dialog.ShowDialog("Screenshot", ex.Message, Dialog.Icon.WARNING, Dialog.ButtonType.OK);
			}
		}
	}
}
