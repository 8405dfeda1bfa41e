using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using TORBENIX.Services;
using System.Windows.Media;
using System.Windows.Media.Animation;
using Microsoft.Windows.Shell;
using TORBENIX.UPnP;
using TORBENIX.Basics;
using TORBENIX.Conversion;
using TORBENIX.AppLogic;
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
        private bool _isInternetAvailable = false;
        public bool _productManagerWndCallWithoutMessageBox = false;
        private System.Windows.Controls.Border MainWindowBorder;
        private bool manHD3CallByStudioSd = false;
        private bool SmartHelpActive = false;

        /// <summary>
        /// Saved position and size, so the window can return to them after a maximize or custom
        /// resize.
        /// </summary>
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

            // Must run before anything touches named elements from the XAML, which do not exist
            // until this call.
            this.InitializeComponent();

            // The trailing backslash lets other code append a file name directly. This uses the
            // entry assembly, so it is the launching executable's folder, not this library's.
            Settings.AppPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetEntryAssembly().Location) + @"\";

            Messages.logger.Info("Launching Updateer");

            // Check Update
            CheckForUpdate();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            // A null root yields an empty sequence rather than throwing.
            if (depObj != null)
            {
                for (int i = 0; i < VisualTreeHelper.GetChildrenCount(depObj); i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(depObj, i);
                    // A matching child is still searched below, so one of type T inside another is
                    // also returned.
                    if (child != null && child is T)
                    {
                        yield return (T)child;
                    }

                    // Recursion covers the whole subtree depth-first: a match is yielded before
                    // its own descendants, so nested matches come out parent first.
                    foreach (T childOfChild in FindVisualChildren<T>(child))
                    {
                        yield return childOfChild;
                    }
                }
            }
        }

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
