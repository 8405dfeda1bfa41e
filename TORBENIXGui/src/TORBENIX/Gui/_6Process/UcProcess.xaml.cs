/*
 * Shows the page of a running job: a progress bar that a one-second timer steps, a log pane filled
 * from Log messages, and a separate owned browser window kept over the page's Browser area.
 * Scheduler events open the page, remembering the step shown before, and go back to that step when
 * the job's page is closed. The page's visibility starts and stops the timer and shows or hides
 * the browser window; the toggle switches between browser and log. In the demo, each tick and each
 * toggle check whether the job has finished or failed and, if the log is showing, switch back to
 * the browser.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using TORBENIX.AppLogic;
using TORBENIX.Conversion;
using TORBENIX.Basics;
using TORBENIX.Function;
using TORBENIX.Gui;
using TORBENIX.Gui._6Process;
using TORBENIX.GuiWinForms;

namespace TORBENIX.Gui._6Process
{
    public partial class UcProcess : UserControl
    {
        DispatcherTimer timer;
        DateTime lastToggleTime;
        ProcessBrowserWnd browserWnd;
        bool pcOff;
        /// <summary>
        /// The step shown before this page opened, used when the Scheduler closes the page.
        /// </summary>
        GuiUControl.UCNav cameFrom;
        public UcProcess()
        {
            InitializeComponent();
            timer = new DispatcherTimer { Interval = new TimeSpan(0, 0, 1) };
            timer.Tick += timer_Tick;
            // Log messages can come from any thread; the handler moves them onto the UI dispatcher
            // before touching controls.
            Basics.Log.MessageWritten += OnLog_ShowMessage;
            // A job started for this page shows it; closing it goes back to the step it came from.
            Scheduler.ProcessUserControlOpened += id => Dispatcher.BeginInvoke((Action)OpenForProcess);
            Scheduler.ProcessUserControlClosed += id => Dispatcher.BeginInvoke((Action)(() => Session.Instance.GetGuiUControl().ChangeUControl(cameFrom)));
        }
        void OpenForProcess()
        {
            GuiUControl gui = Session.Instance.GetGuiUControl();
            // cameFrom is only replaced when the page is not already showing, so a second open
            // while it is up still returns to the earlier step and not to PROCESS itself.
            if (gui.GetCurrentNav() != GuiUControl.UCNav.PROCESS) { cameFrom = gui.GetCurrentNav(); }
            gui.ChangeUControl(GuiUControl.UCNav.PROCESS);
        }
        /// <summary>
        /// Steps the bar 10 → 20 → … → 100, then wraps to 10, not 0. Any value that is not a
        /// multiple of 10 (e.g. 15) matches no case, and the bar stops there. Each tick also sees
        /// whether the job has ended (SwitchBackToWebBrowserWhenProcessEnded).
        /// </summary>
        void timer_Tick(object sender, EventArgs e)
        {
            SwitchBackToWebBrowserWhenProcessEnded();
            switch (barProgress.Value.ToString())
            {
                case "0": { barProgress.Value = 10; break; }
                case "10": { barProgress.Value = 20; break; }
                case "20": { barProgress.Value = 30; break; }
                case "30": { barProgress.Value = 40; break; }
                case "40": { barProgress.Value = 50; break; }
                case "50": { barProgress.Value = 60; break; }
                case "60": { barProgress.Value = 70; break; }
                case "70": { barProgress.Value = 80; break; }
                case "80": { barProgress.Value = 90; break; }
                case "90": { barProgress.Value = 100; break; }
                case "100": { barProgress.Value = 10; break; }
            }
        }
        /// <summary>
        /// The bar steps, and the browser window, a window of its own over the page, shows, only
        /// while the page is visible.
        /// </summary>
        public void VisibilityChanged(Visibility v)
        {
            if (v == Visibility.Visible)
            {
                if (browserWnd == null)
                {
                    browserWnd = new ProcessBrowserWnd { Owner = Window.GetWindow(this) };
                    // The window is created once, on first showing, and opened at the product's
                    // info website; later showings reuse it.
                    browserWnd.Browser.Navigate(new Uri(GlobalPublics.currentProduct.infoWebsite));
                }
                timer.Start();
                // placed once the page is laid out
                Dispatcher.BeginInvoke(DispatcherPriority.Loaded, (Action)CalcBrowserPosSizeAndVisibility);
            }
            else
            {
                timer.Stop();
                // Hidden, not closed, so the loaded page stays for the next showing.
                if (browserWnd != null) { browserWnd.Visibility = Visibility.Hidden; }
            }
        }
        public ProcessBrowserWnd GetBrowserWnd()
        {
            return browserWnd;
        }

        bool _currentToggleViewIsLog;
        public bool CurrentToggleViewIsLog { get { return _currentToggleViewIsLog; } }
        void ToggleView_Click(object sender, RoutedEventArgs e)
        {
            lastToggleTime = DateTime.Now;
            bool old = _currentToggleViewIsLog;
            _currentToggleViewIsLog = ToggleView.IsChecked == true;
            // Nothing to do when the state has not changed; this also ends the cycle when the demo
            // switch-back calls back in here.
            if (_currentToggleViewIsLog == old) return;
            Log.Visibility = _currentToggleViewIsLog ? Visibility.Visible : Visibility.Collapsed;
            // Example: the log is showing and the job is finished; the demo check sets the toggle
            // off and reenters here, the log collapses, and the inner check does nothing because
            // the stored state is now false.
            if (ProductInfo.IsDemo) { SwitchBackToWebBrowserInDemo(); }
            CalcBrowserPosSizeAndVisibility();
        }
        void SwitchBackToWebBrowserInDemo()
        {
            SwitchBackToWebBrowserWhenProcessEnded();
        }
        public void CalcBrowserPosSizeAndVisibility()
        {
            // Needs browserWnd, which is only created once the page has been visible; the first
            // block brings the window's visibility in line with the page's Browser element.
            if (browserWnd.Visibility != Browser.Visibility)
            {
                if (Browser.Visibility == Visibility.Visible)
                {
                    browserWnd.Visibility = Visibility.Visible;
                    browserWnd.Opacity = 1;
                    browserWnd.SizeToContent = SizeToContent.Manual;
                    // The point (12, 68) of this control, in screen coordinates, plus 1, with
                    // width and height 2 less, leaves a 1-pixel inset on each side; e.g. a 600 ×
                    // 400 Browser area gives a 598 × 398 window.
                    Point p = this.PointToScreen(new Point(12, 68));
                    browserWnd.Left = p.X + 1;
                    browserWnd.Top = p.Y + 1;
                    browserWnd.Width = Browser.ActualWidth - 2;
                    browserWnd.Height = Browser.ActualHeight - 2;
                }
                else
                {
                    browserWnd.Visibility = Visibility.Hidden;
                    browserWnd.Opacity = 0;
                }
            }
            // When both already agree and are visible, the window is placed again so that it
            // follows the page if it has moved or been resized.
            if (browserWnd.Visibility == Browser.Visibility)
            {
                if (Browser.Visibility == Visibility.Visible)
                {
                    Point p = this.PointToScreen(new Point(12, 68));
                    browserWnd.Left = p.X + 1;
                    browserWnd.Top = p.Y + 1;
                    browserWnd.Width = Browser.ActualWidth - 2;
                    browserWnd.Height = Browser.ActualHeight - 2;
                }
            }
        }
        void ButCancel_Click(object sender, RoutedEventArgs e)
        {
            // Both buttons act on the job of the page being shown; Done asks the Scheduler to
            // close the page, which raises ProcessUserControlClosed.
            Scheduler.CancelProcess(ProcessPage.JobId);
        }
        void ButDone_Click(object sender, RoutedEventArgs e)
        {
            Scheduler.CloseProcessUserControl(ProcessPage.JobId);
        }

        void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Any hidden state is passed on as Collapsed, which VisibilityChanged treats like
            // every other state that is not Visible.
            VisibilityChanged(this.IsVisible ? Visibility.Visible : Visibility.Collapsed);
            if (!this.IsVisible) { return; }
            // ShownTime is taken each time the page becomes visible, not when it hides.
            ProcessPage.ShownTime = DateTime.Now;
        }
        delegate void dOnLog_ShowMessage(LogMessageEventArgs e);
        void OnLog_ShowMessage(object sender, LogMessageEventArgs e)
        {
            // With no application or dispatcher there is nowhere to show the message, and it is
            // dropped.
            if (Application.Current == null) { return; }
            if (Application.Current.Dispatcher == null) { return; }
            // BeginInvoke does not wait, so the thread that wrote the log goes on at once.
            Application.Current.Dispatcher.BeginInvoke(new dOnLog_ShowMessage(OnLog_ShowMessageDispatcher), e);
        }

        void OnLog_ShowMessageDispatcher(LogMessageEventArgs e)
        {
            TextBlock tb = new TextBlock() { Text = e.longmessage, TextWrapping = TextWrapping.Wrap };
            SolidColorBrush foreground = Brushes.White;
            bool suppressReverseHighlight = false;
            switch (e.messageType)
            {
                case LogMessageType.Error: { foreground = Brushes.Red; suppressReverseHighlight = true; break; }
                case LogMessageType.FatalError: { foreground = Brushes.Red; suppressReverseHighlight = true; break; }
                case LogMessageType.GeneralError: { foreground = Brushes.Red; suppressReverseHighlight = true; break; }
                case LogMessageType.Highlight: { foreground = new SolidColorBrush(Color.FromArgb(255, 1, 153, 50)); break; }
                case LogMessageType.Data: { foreground = Brushes.White; break; }
                case LogMessageType.Debug: { foreground = Brushes.Gray; break; }
                case LogMessageType.Trace: { foreground = Brushes.Gray; break; }
                case LogMessageType.Taskmessage: { foreground = Brushes.LightGray; break; }
                case LogMessageType.Hinweis: { foreground = Brushes.YellowGreen; break; }
                default:  { foreground = Brushes.LightGray; break; }
            }
            // A reverse highlight turns any non-error message red; error types are red already.
            if (suppressReverseHighlight == false && e.reverseHighlight) { foreground = Brushes.Red; }
            tb.Foreground = foreground;
            // Indented messages start 40 units in from the left.
            if (e.indent) { tb.Padding = new Thickness(40, 0, 0, 0); }
            // The view follows new lines only while it stands at the end.
            if (LogScroll.VerticalOffset > LogScroll.ScrollableHeight - 0.05)
            {
                LogStack.Children.Add(tb);
                LogScroll.ScrollToEnd();
            }
            else
            {
                LogStack.Children.Add(tb);
            }        
        }
        /// <summary>
        /// Setting IsChecked in code does not raise Click, so the stored state is set here as well.
        /// </summary>
        void ProcLink_Click(object sender, RoutedEventArgs e)
        {
            Log.Visibility = Visibility.Visible;
            ToggleView.IsChecked = true;
            _currentToggleViewIsLog = true;
            // In the demo the log may be switched back to the browser at once if the job has
            // already finished or failed.
            SwitchBackToWebBrowserInDemo();
            CalcBrowserPosSizeAndVisibility();

        }
        void ToggleSound_Click(object sender, RoutedEventArgs e)
        {
            if (ToggleSound.IsChecked == true)
            {
                // An earlier sound's memory is released before a new one takes its place.
                if (ProcessPage.Sound != null) { ProcessPage.Sound.ClearMemory(); }
                ProcessPage.Sound = new Sound(Basics.Paths.AssemblyDirectory + @"FolderConversion/data/export_schon_fertig.wav");
                bool ret = ProcessPage.Sound.PlayAsync(false);
                if (ret == false)
                {
                    // A failed start is only logged, with the file name; the toggle stays on.
                    Basics.Log.Write(LogMessageType.Error, "ToggleSound_Click error start sound: " + Path.GetFileName(Basics.Paths.AssemblyDirectory + @"FolderConversion/data/export_schon_fertig.wav"));
                }
            }
            // Turning the toggle off stops and frees the sound; the object stays in
            // ProcessPage.Sound.
            if (ToggleSound.IsChecked == false && ProcessPage.Sound != null)
            {
                ProcessPage.Sound.StopPlaying();
                ProcessPage.Sound.ClearMemory();
            }
        }

        void TogglePcOff_Click(object sender, RoutedEventArgs e)
        {
            if (TogglePcOff.IsChecked == true)
            {
                // Checked writes a true value under the shutdown-after-encoding id; unchecked
                // truncates that property's file.
                WriteProperty.TrueBool(WriteProperty.ShutdownAfterEncodingId);
            }
            else
            {
                WriteProperty.TruncateFile(WriteProperty.ShutdownAfterEncodingId);
            }
        }
        void SwitchBackToWebBrowserWhenProcessEnded()
        {
            if (ProductInfo.IsDemo && _currentToggleViewIsLog)
            {
                // Only a Finished or Failed status switches back; a running or cancelled job
                // leaves the log showing.
                if (Scheduler.GetProcessStatus(ProcessPage.JobId) == TorbenixProcessStatus.Finished || Scheduler.GetProcessStatus(ProcessPage.JobId) == TorbenixProcessStatus.Failed)
                {
                    // Setting IsChecked in code raises no Click, so the handler is called by hand
                    // to apply the change.
                    ToggleView.IsChecked = false;
                    ToggleView_Click(null, null);
                }
            }
        }
    }
}
