/*
 * Offers an update, downloads it asynchronously with WebClient and shows progress in the window
 * and on the taskbar button, then runs the downloaded file and shuts the application down. The
 * caller must set Download before the update button is clicked, because the click reads its url
 * and filePath. Closing this window also closes the browser window passed to the constructor, so
 * both are dismissed together.
 */
#undef DEBUG
#undef DEBUG_NEG
#undef DEBUG_FF
#undef VIS_DEBUG
#define LIVE_AUTO
using System;
using System.Diagnostics;
using System.Net;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Shell;
using System.Windows.Threading;

namespace TORBENIX.Gui._0BaseGuis
{

    public class DownloadParams { public string url { get; set; } public string filePath { get; set; }
    }

    /// <summary>
    /// Interaction logic for UpdateWnd.xaml
    /// </summary>
    public partial class UpdateWnd : Window
    {
        public delegate void DownloadDataDelegateDone(bool done);
        public delegate void DownloadDataDelegateInterim(int progress, int max);
        private Window browserWnd;
        private DispatcherTimer checkTimer, progressTimer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UpdateWnd(Window _browserWnd)
        {
            InitializeComponent();
            browserWnd = _browserWnd;
            StatusText.Text = "A new version is available.";
            // The click handler and the progress callbacks set the taskbar state and value without
            // a null check, so the object is created up front.
            TaskbarItemInfo = new TaskbarItemInfo();
        }

        /// <summary>
        /// The update to download.
        /// </summary>
        public DownloadParams Download;
        private WebClient client;

        private void UpdateBtn_Click(object sender, RoutedEventArgs e)
        {
            UpdateBtn.IsEnabled = false;
            StatusText.Text = "Downloading the update...";
            TaskbarItemInfo.ProgressState = TaskbarItemProgressState.Normal;
            client = new WebClient();
            client.DownloadProgressChanged += (s, a) => ShowProgress((int)a.BytesReceived, (int)a.TotalBytesToReceive);
            client.DownloadFileCompleted += (s, a) => DownloadDone(!a.Cancelled && a.Error == null);
            client.DownloadFileAsync(new Uri(Download.url), Download.filePath);
        }

        private void ShowProgress(int progress, int max)
        {
            DownloadProgress.Maximum = max;
            DownloadProgress.Value = progress;
            // The taskbar takes a fraction from 0 to 1. For example, 250 of 1000 bytes gives 0.25.
            // When the total is unknown and max is 0, it shows 0 rather than dividing by zero.
            TaskbarItemInfo.ProgressValue = max > 0 ? (double)progress / max : 0;
        }

        /// <summary>
        /// A finished download starts the installer and ends the program; a failed one can be tried
        /// again.
        /// </summary>
        private void DownloadDone(bool done)
        {
            TaskbarItemInfo.ProgressState = TaskbarItemProgressState.None;
            if (done)
            {
                Process.Start(Download.filePath);
                Application.Current.Shutdown();
                return;
            }
            StatusText.Text = "The download failed.";
            // A cancelled or failed transfer arrives here with done false. Enabling the button
            // again lets the user start a fresh download into the same path.
            UpdateBtn.IsEnabled = true;
        }

        private void CancelBtn_Click(object sender, RoutedEventArgs e)
        {
            // client stays null until the first click, so cancelling before any download only
            // closes the window.
            if (client != null)
                client.CancelAsync();
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            browserWnd.Close();
        }
    }

    public static class Windows7Taskbar
    {
        private static TaskbarItemInfo _taskbarInstance;
        private static readonly OperatingSystem OSVersion = Environment.OSVersion;
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        internal static extern int SendMessage(nint hWnd, int Msg, int wParam, int lParam);
    }
}
