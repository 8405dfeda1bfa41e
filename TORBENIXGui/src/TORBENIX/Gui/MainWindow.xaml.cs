/*
 * Code-behind for the main window. The constructor registers the window with the application and
 * with Session, and gives Session a GuiUControl built from the window's navigation controls. It
 * starts a five-minute auto-save timer, sets the application path and checks for an update on a
 * background thread; an offered update is passed back to the UI thread, which opens the update
 * windows. Window_Loaded closes splash screens, shows the terms window when the terms are not
 * accepted, and opens the projects step. Navigation buttons and menu items keep an enum member
 * name in their Tag, which the click handlers parse to choose the action.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using TORBENIX.Services;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shell;
using TORBENIX.Basics;
using TORBENIX.Conversion;
using TORBENIX.AppLogic;
using TORBENIX.AppLogic._0Basics._4Various;
using TORBENIX.Gui._0BaseGuis;
using System.IO;
using System.Windows.Threading;
using System.Windows.Controls.Primitives;
using TORBENIX.TS;

namespace TORBENIX.Gui
{
    /// <summary>
    /// Logique d'interaction pour MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        /// <summary>
        /// Set to true only by the background update thread, once UpdateService.Ask returns without
        /// a WebException.
        /// </summary>
        private bool _isInternetAvailable = false;
        public bool _productManagerWndCallWithoutMessageBox = false;
        private System.Windows.Controls.Border MainWindowBorder;
        private bool manHD3CallByStudioSd = false;
        private bool SmartHelpActive = false;

        private double MainWindowLastTop;
        private double MainWindowLastLeft;
        private double MainWindowLastHeight;
        private double MainWindowLastWidth;

        private bool isResizingLeft;
        private bool isResizingRight;
        private bool isResizingTop;
        private bool isResizingBottom;

        Point curPt;
        Point lastPt;
        DispatcherTimer timerForResize = null;

        private System.Windows.Controls.Button btnDummyNav;
        private DispatcherTimer dispatcherTimerSaving;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MainWindow()
        {
            Messages.logger.Info("Starting MainWindow() constructor.");

            // InitializeComponent assigns the named controls, so it must run before the
            // GuiUControl below reads BtnUndo, RadioPRJ and the others.
            this.InitializeComponent();

            Application.Current.MainWindow = this;
            Session.Instance.MainWindow = this;
            Session.Instance.GuiUControl = new GuiUControl
            {
                BtnUndo = BtnUndo, BtnRedo = BtnRedo, RadioPRJ = RadioPRJ, RadioREC = RadioREC, RadioMETA = RadioMETA,
                RadioMENU = RadioMENU, RadioFIN = RadioFIN, QuickExportList = QuickExportList, HelpWindow = HelpWindow
            };

            // The tick reads the AutoSave preference each time, so turning auto-save on or off
            // takes effect within five minutes without a restart.
            dispatcherTimerSaving = new DispatcherTimer { Interval = TimeSpan.FromMinutes(5) };
            dispatcherTimerSaving.Tick += dispatcherTimerSaving_Tick;
            dispatcherTimerSaving.Start();

            // The trailing backslash lets callers append a file name directly; an entry assembly
            // in C:\App\x.exe gives "C:\App\".
            Settings.AppPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location) + @"\";

            Messages.logger.Info("Launching Updateer");

            // Check Update
            CheckForUpdate();
        }

        /// <summary>
        /// Closes the splash screen, asks for the terms of use until they are accepted, opens the
        /// projects step, or the last project as the project preferences say, and sends a support
        /// request that is queued.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // ToList takes a copy first, because closing a window changes
            // Application.Current.Windows while it is being enumerated.
            foreach (SplashScreen splash in Application.Current.Windows.OfType<SplashScreen>().ToList())
                splash.Close();

            if (!new ProgramPreferences().TermsAccepted)
            {
                // Show does not block, so the projects step and the start project below open while
                // the terms window is still up.
                LegalsWnd legals = new LegalsWnd();
                legals.SetWindowToBeReOpened(this);
                legals.Show();
            }

            Session.Instance.GetGuiUControl().ChangeUControl(GuiUControl.UCNav.PRJ);
            OpenStartProject(new ProjectPreferences());
            LoadingWnd.CheckAndTransmitSupportRequests();
        }

        /// <summary>
        /// Loads the project list and opens the last project (in MainWindow.Projects.cs).
        /// </summary>
        partial void OpenStartProject(ProjectPreferences preferences);

        partial void SaveAutomatically();

        private void dispatcherTimerSaving_Tick(object sender, EventArgs e)
        {
            if (new ProjectPreferences().AutoSave)
                SaveAutomatically();
        }

        /// <summary>
        /// Asks the update service of the preferences in the background and offers the update it
        /// names.
        /// </summary>
        private void CheckForUpdate()
        {
            // The preference and the version are read on the UI thread before the thread starts;
            // the lambda only uses these captured locals.
            string service = new ProgramPreferences().UpdateService;
            string version = Session.Instance.Version();
            new Thread(() =>
            {
                try
                {
                    // A null offer means there is nothing to offer; only a WebException is caught
                    // and logged.
                    UpdateOffer offer = UpdateService.Ask(service, version);
                    _isInternetAvailable = true;
                    // OfferUpdate creates windows, so it is posted to this window's Dispatcher
                    // rather than run on the background thread.
                    if (offer != null)
                        Dispatcher.BeginInvoke((Action)(() => OfferUpdate(offer)));
                }
                catch (WebException ex)
                {
                    Messages.logger.Info("Update check failed: " + ex.Message);
                }
            }) { IsBackground = true }.Start();
        }

        private void OfferUpdate(UpdateOffer offer)
        {
            // An empty TempFolder falls back to the system temp path, and the file name comes from
            // the download URL's path: a path of /files/setup.exe makes the target
            // %TEMP%\setup.exe.
            string folder = new ProgramPreferences().TempFolder;
            UpdateBrowserWnd browserWnd = new UpdateBrowserWnd();
            browserWnd.browser.Navigate(new Uri(offer.ReleasePage));
            UpdateWnd updateWnd = new UpdateWnd(browserWnd);
            updateWnd.Owner = this;
            updateWnd.Download = new DownloadParams
            {
                url = offer.DownloadUrl,
                filePath = System.IO.Path.Combine(string.IsNullOrEmpty(folder) ? System.IO.Path.GetTempPath() : folder, System.IO.Path.GetFileName(new Uri(offer.DownloadUrl).LocalPath))
            };
            browserWnd.Show();
            updateWnd.Show();
        }

        private void Nav_Click(object sender, RoutedEventArgs e)
        {
            // The Tag must be the exact name of a UCNav member; otherwise Enum.Parse throws an
            // ArgumentException.
            Session.Instance.GetGuiUControl().ChangeUControl((GuiUControl.UCNav)Enum.Parse(typeof(GuiUControl.UCNav), (string)((FrameworkElement)sender).Tag));
        }

        /// <summary>
        /// The product manager and the support request (in MainWindow.ProductWindows.cs).
        /// </summary>
        partial void OpenProductManager(MenuItem item);

        partial void OpenSupportRequest();

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            // MenuItem here is the nested enum below, which hides the WPF MenuItem class inside
            // this type; the Tag must match one of its member names.
            MenuItem item = (MenuItem)Enum.Parse(typeof(MenuItem), (string)((FrameworkElement)sender).Tag);
            switch (item)
            {
                case MenuItem.ABOUT:
                    // The about box is on the projects step.
                    Session.Instance.GetGuiUControl().ChangeUControl(GuiUControl.UCNav.PRJ);
                    break;
                case MenuItem.UPDATE:
                    // The menu runs the same background check as startup.
                    CheckForUpdate();
                    break;
                case MenuItem.SUP_VIDEO:
                    dani.D_Software_D_OpenUrl_T_UrlStr("http://wiki.videotool.example");
                    break;
                case MenuItem.SUP_REQUEST:
                    OpenSupportRequest();
                    break;
                case MenuItem.SUP_WEBSITE:
                    dani.D_Software_D_OpenUrl_T_UrlStr("http://www.videotool.example");
                    break;
                case MenuItem.PREFERENCES:
                    // ShowDialog blocks until the settings window is closed.
                    new SettingsWnd { Owner = this }.ShowDialog();
                    break;
                case MenuItem.CLOSE:
                    Close();
                    break;
                // Reached by REGISTER, MAN_HD3, MAN_TC, MAN_RECODE and MAN_DISC, the members with
                // no case of their own.
                default:
                    OpenProductManager(item);
                    break;
            }
        }

        /// <summary>
        /// Walks the visual tree lazily, depth-first, yielding each match before its descendants. A
        /// null root yields nothing. For a Grid holding a Border that holds a Button,
        /// FindVisualChildren&lt;Button&gt;(grid) checks the Border, goes down into it and yields
        /// the Button.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    // The recursion also descends through children that are not T, so matches
                    // nested under other element types are still found.
                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

        /// <summary>
        /// The names here are the strings that menu item Tags must carry for MenuItem_Click.
        /// </summary>
        public enum MenuItem
        {
            ABOUT, REGISTER, UPDATE, SUP_VIDEO, SUP_REQUEST, SUP_WEBSITE, MAN_HD3, MAN_TC, MAN_RECODE, MAN_DISC, PREFERENCES, CLOSE
        }

        public static class VisualTreeHelperExtensions
        {
        }

		public bool IsActiveAndFocused { get; set; }
	}
}
