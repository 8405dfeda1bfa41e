/*
 * Shows the terms window that gates the program. SetWindowToBeReOpened hides the calling window
 * and starts a three-second DispatcherTimer whose single tick enables the acceptance box. Ticking
 * the box stores TermsAccepted through ProgramPreferences, brings the hidden window back to the
 * front and closes this one. Closing it any other way after SetWindowToBeReOpened ends the process
 * with exit code 1. ReviewMode hides the box and shows the link for a view that accepts nothing.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using TORBENIX.AppLogic._0Basics._4Various;
using TORBENIX.Basics;

namespace TORBENIX.Gui._0BaseGuis
{
    public partial class LegalsWnd : Window
    {
         
        #region LegalsWnd: Vars
        /// <summary>
        /// Set only by SetWindowToBeReOpened. CB_legals_Checked calls Show on it, so that method
        /// must run before the box can be ticked. Window_Closing reads a non-null value as the
        /// start-up check rather than a review.
        /// </summary>
        private Window ownerWindow = null;
        #endregion



        #region LegalsWnd: Functions
         
        public LegalsWnd()
        {
            this.InitializeComponent();
        }

        // Open me
        public void SetWindowToBeReOpened(Window window)
        {
            ownerWindow = window;

            this.Owner = window;
            window.Hide();

            this.ShowInTaskbar = false;
            this.WindowStyle = WindowStyle.ToolWindow;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            // The box can be ticked once the timer has run.
            this.CB_legals.IsEnabled = false;
            this.SuccessGrid.Visibility = System.Windows.Visibility.Visible;
            // OnTimer_Tick detaches this handler, so each call of this method yields one tick.
            timer = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };
            timer.Tick += new EventHandler(OnTimer_Tick);
            timer.Start();
            return;
        }

        // Close me
        private void BTN_close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

        // Open the legal notice
        private void TB_hsLegalsLink_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            dani.D_Software_D_OpenUrl_T_UrlStr("http://www.vendor-site.example/index.php?option=com_content&task=view&id=1&Itemid=14");
        }

        private System.Windows.Threading.DispatcherTimer timer;
        private void OnTimer_Tick(object sender, EventArgs e)
        {
            // Unhooking and stopping come first, so a second tick cannot repeat the enable and
            // focus steps.
            timer.Tick -= new EventHandler(OnTimer_Tick);
            timer.Stop();

            this.CB_legals.IsEnabled = true;

            TB_hsLegalsLink.Foreground = ColorAppearance.HighlightBrush;
            TB_hsLegalsLink.TextDecorations = TextDecorations.Underline;

            this.SuccessGrid.Visibility = System.Windows.Visibility.Hidden;
            this.PNL_legals.Focusable = true;
            this.PNL_legals.Focus();

            timer.Interval = new TimeSpan(0);
            return;
        }
        private void CB_legals_Checked(object sender, RoutedEventArgs e)
        {
            ProgramPreferences preferences = new ProgramPreferences();
            preferences.TermsAccepted = true;
            preferences.Save();

            this.TB_hsLegalsLink.Focus();
            ownerWindow.Show();
            // Setting Topmost around Activate pulls the owner in front of other windows without
            // leaving it pinned above them.
            ownerWindow.Topmost = true;
            ownerWindow.Activate();
            ownerWindow.Topmost = false;
            // Close runs Window_Closing with IsChecked already true, so the exit there is skipped.
            this.Close();
        }
        // Prepare me
        public void ReviewMode()
        {
            TB_hsLegalsLink.Visibility = System.Windows.Visibility.Visible;

            // With the box collapsed it cannot be ticked, so this window closes only through
            // BTN_close_Click and saves no preferences.
            CB_legals.Visibility = System.Windows.Visibility.Collapsed;

            this.Title = lg.DicGetString("Legals");
            return;
        }
        #endregion



        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Only the terms asked for at start end the program when not accepted, not the review.
            if (CB_legals.IsChecked == false && ownerWindow != null)
            {
                Environment.Exit(1);
            }
            return;
        }
    }
}
