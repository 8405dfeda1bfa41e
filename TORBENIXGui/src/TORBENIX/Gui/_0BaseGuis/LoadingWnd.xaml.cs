/*
 * Sends pending support requests on a worker thread while a borderless busy window is shown.
 * CheckAndTransmitSupportRequests starts a send only when SupportHelper reports a pending request
 * and the static StillTransmitting flag is clear. ThreadBasedTransmitAndLog sets the flag, starts
 * the platform's send routine, opens a fresh window owned by the main window and advances a
 * rotating detail text. TransmissionDone runs on the application dispatcher, clears the flag and
 * closes the latest window. Mode switches a window between text and a bare progress bar.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.Security.Cryptography;
using System.IO;
using System.Xml.Schema;
using System.Globalization;
using System.Windows.Input;
using TORBENIX.AppLogic._0Basics._4Various;

namespace TORBENIX.Gui._0BaseGuis
{
    public partial class LoadingWnd : Window
    {
        #region IRCLoadingWnd: Variablen
        /// <summary>
        /// Static and shared by every caller. It is true from the start of
        /// ThreadBasedTransmitAndLog until the action queued by TransmissionDone runs.
        /// </summary>
        public static bool StillTransmitting = false;
        #endregion




        #region IRCLoadingWnd: Funktionen
        /// <summary>
        /// Returns true only when no request is pending. With a request pending it returns false
        /// whether or not a new send was started, so false means the request is still in progress.
        /// </summary>
        public static bool CheckAndTransmitSupportRequests()
        {
            if (SupportHelper.HasPendingRequest)
            {
                if (false == LoadingWnd.StillTransmitting)
                {
                    LoadingWnd.ThreadBasedTransmitAndLog();
                }
                else
                {
                    // bereits am absenden vorgang, deshalb nicht nochmal starten, da Datei in Verwendung sonst...
                }
                return false;
            }
            return true;
        }



        static System.Windows.Threading.DispatcherTimer timer;
        /// <summary>
        /// Detaches itself and stops the timer before starting a send, so one timer start leads to
        /// one send. The send starts without checking StillTransmitting.
        /// </summary>
        static void TimerEvent(object sender, EventArgs e)
        {
            timer.Tick -= new EventHandler(TimerEvent);
            timer.Interval = new TimeSpan(0); // this prevents a device flow of event logs..
            timer.Stop();

            LoadingWnd.ThreadBasedTransmitAndLog();
            return;
        }





        /// <summary>
        /// The seven detail texts and the description are read once, when the static fields are
        /// first initialised, not on every send.
        /// </summary>
        private static string[] loadingRelatedToStrings = new string[] { 
            lg.DicGetString("supportLoadStr_1"),
            lg.DicGetString("supportLoadStr_2"),
            lg.DicGetString("supportLoadStr_3"),
            lg.DicGetString("supportLoadStr_4"),
            lg.DicGetString("supportLoadStr_5"),
            lg.DicGetString("supportLoadStr_6"),
            lg.DicGetString("supportLoadStr_7")};
        /// <summary>
        /// Index into loadingRelatedToStrings for the next window; it cycles from 0 to 6.
        /// </summary>
        private static int counter = 0;
        private static string loadingDescriptionStr = lg.DicGetString("supportLoadStr_0");



        private static Thread sendRequestThread;


        private static void ThreadBasedTransmitAndLog()
        {
            LoadingWnd.StillTransmitting = true;
             
            // PlatformID values above 3 are Unix, Xbox and MacOSX, and 0 to 3 are the Windows
            // variants. The cast therefore picks which send routine the thread runs.
            if ((UInt32)Environment.OSVersion.Platform > 3) // Unix
            {
                sendRequestThread = new Thread(dani.UnixSendRequestThread);
                try
                {
                    // If setting the apartment throws, the error is logged and the thread still
                    // starts with its default apartment.
                    sendRequestThread.SetApartmentState(System.Threading.ApartmentState.MTA);
                }
                catch (ArgumentOutOfRangeException exArgRange)
                {
                    tlr.Log(exArgRange.ToString() + "\r\n" + exArgRange.StackTrace, 5);
                }
            }
            else // Windows
            {
                sendRequestThread = new Thread(dani.WindowsSendRequestThread);
                try
                {
                    sendRequestThread.SetApartmentState(System.Threading.ApartmentState.MTA);
                }
                catch (ArgumentOutOfRangeException exArgRange)
                {
                    tlr.Log(exArgRange.ToString() + "\r\n" + exArgRange.StackTrace, 5);
                }
            }
             
            sendRequestThread.Name = "SendRequestThread";
            // With the invariant culture, number and date formatting on the send thread does not
            // depend on the user's locale.
            sendRequestThread.CurrentCulture = CultureInfo.InvariantCulture;
            sendRequestThread.Start();

            // Each send creates a new window, and the static field keeps only the latest one,
            // which is the one TransmissionDone closes.
            LoadingWnd.loadingWnd = new LoadingWnd(loadingDescriptionStr, loadingRelatedToStrings[counter]);
            LoadingWnd.loadingWnd.Owner = Application.Current.MainWindow;
            LoadingWnd.loadingWnd.Activate();
            LoadingWnd.loadingWnd.Foreground = ColorAppearance.AccentBrush;

            LoadingWnd.loadingWnd.isSupportRequest = true;
            LoadingWnd.loadingWnd.Show();
            LoadingWnd.loadingWnd.Activate();
             
            // Worked example with seven texts: after the send that used index 6, counter becomes
            // 7. Since 7 + 1 > 7, it resets to 0 and the texts repeat in order.
            ++counter;
            if (counter + 1 > loadingRelatedToStrings.Length)
            {
                counter = 0;
            }
        }

        #endregion





        #region LoadingWnd: Vars

        private static LoadingWnd loadingWnd = null;
        private bool isSupportRequest = false;

        /// <summary>
        /// DESCRIPTION shows the description and its detail; INDETERMINATE_ONLY only a running bar.
        /// </summary>
        public enum LoadingWindowMode { DESCRIPTION, INDETERMINATE_ONLY }

        /// <summary>
        /// The constructors do not run the Mode setter. The bar and text visibilities are applied
        /// only when Mode is assigned, and assigning the same value again re-applies them.
        /// </summary>
        private LoadingWindowMode mode = LoadingWindowMode.DESCRIPTION;

        #endregion


        #region LoadingWnd: Functions

        public LoadingWnd (string descriptionStr, string loadingRelatedToStr)
        {
            // This call is required by the Designer.
            this.InitializeComponent();

            // Localize
            this.Title = "  ";
            this.Foreground = ColorAppearance.DefaultBrush;

            // Set Key
            this.TB_description.Text = descriptionStr;

            // Set Support
            this.TB_supportRequestLoadingStr.Text = loadingRelatedToStr;

            this.WindowStyle = System.Windows.WindowStyle.None;
        }
        /// <summary>
        /// The parameterless form leaves both text blocks empty.
        /// </summary>
        public LoadingWnd()
            : this("", "")
        {
        }

        public LoadingWindowMode Mode
        {
            get { return mode; }
            set
            {
                mode = value;
                // Worked: INDETERMINATE_ONLY shows PB_indeterminate and collapses both text
                // blocks, and DESCRIPTION does the reverse. The support text always copies the
                // description's visibility.
                bool indeterminate = value == LoadingWindowMode.INDETERMINATE_ONLY;
                this.PB_indeterminate.Visibility = indeterminate ? Visibility.Visible : Visibility.Collapsed;
                this.TB_description.Visibility = indeterminate ? Visibility.Collapsed : Visibility.Visible;
                this.TB_supportRequestLoadingStr.Visibility = this.TB_description.Visibility;
            }
        }

        /// <summary>
        /// The end of a sending thread: the busy window closes, and a later call may send again.
        /// </summary>
        public static void TransmissionDone()
        {
            // BeginInvoke queues the work on the UI thread, so the send thread can call this
            // without touching the window. The flag clears only when the queued action runs, not
            // when this method returns.
            Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                LoadingWnd.StillTransmitting = false;
                // The field is null before the first send, so this guard skips the close.
                if (LoadingWnd.loadingWnd != null)
                    LoadingWnd.loadingWnd.Close();
            }));
        }

        public void UpdateLoadingRelatedToString (string loadingRelatedToStr)
        {
            this.TB_supportRequestLoadingStr.Text = loadingRelatedToStr;
            return;
        }
        #endregion
    }
}
