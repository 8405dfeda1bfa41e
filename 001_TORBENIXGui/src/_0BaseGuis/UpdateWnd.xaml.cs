#undef DEBUG
#undef DEBUG_NEG
#undef DEBUG_FF
#undef VIS_DEBUG
#define LIVE_AUTO
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Threading;

namespace TORBENIX.Gui._0BaseGuis
{

    /// <summary>
    /// Carries one download: the source url and the local filePath to write it to.
    /// </summary>
    public class DownloadParams { public string url { get; set; } public string filePath { get; set; }
    }

    /// <summary>
    /// Interaction logic for UpdateWnd.xaml
    /// </summary>
    public partial class UpdateWnd : Window
    {
        /// <summary>
        /// Raised once at the end; done tells whether the download finished.
        /// </summary>
        public delegate void DownloadDataDelegateDone(bool done);
        /// <summary>
        /// Raised repeatedly while downloading with the bytes so far and the total, suited to a
        /// progress bar's Value and Maximum.
        /// </summary>
        public delegate void DownloadDataDelegateInterim(int prorgess, int max);
        private Window browserWnd;
        private DispatcherTimer checkTimer, progressTimer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UpdateWnd(Window _browserWnd)
        {
            InitializeComponent();
            // The browser window is kept so this dialog can reach it later.
            browserWnd = _browserWnd;
        }
    }

    public static class Windows7Taskbar
    {
        private static TaskbarManager _taskbarInstance;
        private static readonly OperatingSystem OSVersion = Environment.OSVersion;
        /// <summary>
        /// Raw user32 message call; hWnd is a native window handle, not a WPF object.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
        internal static extern int SendMessage(nint hWnd, int Msg, int wParam, int lParam);
    }
}
