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
using TORBENIX.Gui._3Timeline;

using System.IO;
using System.Drawing;

namespace TORBENIX.Gui._2Recordings
{
	/// <summary>
	/// Interaction logic for PreviewFullscreen.xaml
	/// </summary>
	public class PreviewFullscreen : Window
	{
		private Storyboard sb;
		private DispatcherTimer _timer;

		internal Grid VideoPreviewGrid;
		internal System.Windows.Controls.Image VideoPreviewImage;
		internal System.Windows.Controls.Image VideoPreviewImageCuttedSign;
		internal Grid OSD;
		internal StackPanel PNL_close;
		internal StackPanel PNL_screenshot;
		internal System.Windows.Controls.Image Screenshot;
		internal StackPanel PNL_time;
		internal TextBlock osdCurTime;
		internal TextBlock osdCurTimeCutted;
		internal StackPanel PNL_navBar;
		internal Button BackStepBtn;
		internal System.Windows.Controls.Image BackStepContent;
		internal Button BTN_Play;
		internal System.Windows.Controls.Image BTN_PlayContent;
		internal Button ForwardStepBtn;
		internal System.Windows.Controls.Image ForwardStepContent;

		// Handles Events

		private void VideoPlayerFullscreen_MediaEnded(object sender, RoutedEventArgs e)
		{
			
		
		}
		/// <summary>
		/// Every fade-out goes through the storyboard started here, controlled by this window.
		/// </summary>
		private void FadeOutOsd()
		{
			// hide OSD after interval

			sb.Begin(this);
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
			
		}
		private void Minimize_Click(object sender, RoutedEventArgs e)
		{
			// This button closes the window instead of minimizing it.
			Close();
		}
		private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{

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
		}
	}
}
