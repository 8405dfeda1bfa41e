/*
 * Manages licences for four optional components, each on its own tab. The constructor runs four
 * Init methods, which read install state and licence mode through ProductProbes and choose a
 * ShowPage per tab. It then replays each tab's click handler so the matching panel appears. The
 * UHD tab registers by querying the order service, through a worker thread that hands the work
 * back to the UI thread. The TC, R and D tabs install keys locally with WA_SilentLicenseInstaller.
 * Accepted keys are stored with addApplicationRegKeyValue.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Microsoft.Win32;
using System.Threading;
using TORBENIX.AppLogic._1ApplicationFramework;
using TORBENIX.AppLogic._0Basics._4Various;
using TORBENIX.Basics;
using static TORBENIX.AppLogic._1ApplicationFramework.ProductProbes;

namespace TORBENIX.Gui._0BaseGuis
{
    public partial class ProductManagerWnd : Window
    {

        #region ProductManagerWnd: Vars

        /// <summary>
        /// Window hidden by SetWindowToBeReOpened and shown again in Window_Closed. It is null when
        /// this window was opened without that call, and then nothing is restored.
        /// </summary>
        private Window openerWindow = null;
        /// <summary>
        /// Returned by RegisterModeShowDialog. It is set true by the TC, R and D register handlers
        /// after an install succeeds and is never reset.
        /// </summary>
        private bool _regValid = false;


        /// <summary>
        /// Chooses which panel a tab's click handler shows. On the UHD tab, Installed and
        /// DemoRequest show a panel; on the TC, R and D tabs, Installed and NotInstalled do. Other
        /// values leave that tab's panels collapsed.
        /// </summary>
        private enum ShowPage { Installed, DemoRequest, Register, NotInstalled  };
        private ShowPage showPageUhd = ShowPage.NotInstalled;
        /// <summary>
        /// BTN_UHD_processRegister_Click fills these from the form, and LoadUhdKey reads them when
        /// it builds the order-check request.
        /// </summary>
        private Int32 internalCustIdUhd = 0;
        private String internalPasswordUhd = "";

        #region demo request vars
        /// <summary>
        /// Copies of the demo form fields. isUhdDemoRequestAllowed strips characters from them in
        /// place, and the result handlers write them back into the text boxes.
        /// </summary>
        private String hd3demoReqName = "";
        private String hd3demoReqForeName = "";
        private String hd3demoReqMail = "";
        private String hd3demoReqContent = "";
        #endregion


        /// <summary>
        /// The NotInstalled default stays when a product probe fails or returns an unlisted mode.
        /// The tab handlers then show the not-installed panel.
        /// </summary>
        private ShowPage showPageTC = ShowPage.NotInstalled;
        private ShowPage showPageR = ShowPage.NotInstalled;
        private ShowPage showPageD = ShowPage.NotInstalled;

        #endregion





        #region ProductManagerWnd 

        /// <summary>
        /// Opens the window modally on the UHD register form with the credentials filled in. It
        /// returns _regValid once the dialog closes. The WorkingInProgress scope covers the whole
        /// modal session.
        /// </summary>
        public static bool RegisterModeShowDialog (uint customerId, string password)
        {
            bool result = false;
            using (
                new WorkingInProgress ()
                )
            {
                ProductManagerWnd wnd = new ProductManagerWnd ();
                // Hiding the other tab headers keeps the user on the UHD form.
                wnd.TI_trueCover.Visibility = Visibility.Hidden;
                wnd.TI_disc.Visibility = Visibility.Hidden;
                wnd.TI_recode.Visibility = Visibility.Hidden;
                // Called with nulls only to switch panels. It clears both fields, so the pre-fill
                // below must come after it.
                wnd.BTN_UHD_register_Click(null, null);
                // A customer id of 0 leaves the field empty instead of showing "0".
                if (customerId > 0)
                {
                    wnd.TB_UHD_custId.Text = customerId.ToString ();
                }
                wnd.TB_UHD_pass.Password = password;
                wnd.Topmost = true;
                wnd.ShowDialog ();
                result = wnd._regValid;
            }
            return result;
        }



        public ProductManagerWnd()
        {
            this.InitializeComponent();
            // The Init calls set the ShowPage value of each tab, and the click handlers below read
            // those values, so this order must hold.
            InitUhdSection();
            InitTCSection();
            InitRSection();
            InitDSection();
            // The tab handlers ignore their arguments, so null is passed to draw the initial
            // panels.
            TI_studioUHD_MouseLeftButtonUp(null, null);
            TI_trueCover_MouseLeftButtonUp(null, null);
            TI_recode_MouseLeftButtonUp(null, null);
            TI_disc_MouseLeftButtonUp(null, null);
        }

        #region adql
        private void OpenShop()
        {
            dani.D_Software_D_OpenUrl_T_UrlStr("http://www.vendor-site.example/index.php?option=com_content&view=article&id=82&Itemid=74");
            return;
        }
        private void OpenProductWebsite (int pageId)
        {
            dani.D_Software_D_OpenUrl_T_UrlStr("http://www.vendor-site.example/index.php?option=com_content&view=article&id=80&Itemid=73");
            return;
        }
        // Open me
        public void SetWindowToBeReOpened(Window window)
        {
            // The caller stays hidden until Window_Closed shows it again. This window is centred
            // on the caller and kept out of the taskbar.
            this.openerWindow = window;

            this.Owner = window;
            window.Hide();

            this.ShowInTaskbar = false;
            this.WindowStyle = WindowStyle.ToolWindow;
            this.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            return;
        }
        // Close me
        private void Window_Closed(object sender, EventArgs e)
        {
            if (this.openerWindow == null)
            {
                return;
            }
            // Setting Topmost around Activate brings the caller to the front without leaving it
            // pinned on top.
            this.openerWindow.Show();
            this.openerWindow.Topmost = true;
            this.openerWindow.Activate();
            this.openerWindow.Topmost = false;
            return;
        }
        // Close me
        private void BTN_close_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
            return;
        }
        private void BTN_downloadPage_Click(object sender, RoutedEventArgs e)
        {
            // The lookup searches the application resources. The as-cast gives null for a missing
            // or non-string entry, and then nothing is opened.
            String url = WpfTb.D_WPF_applicationWide_TryFindResource_T_IdStr("versionDownloadPage") as String;
            if (url != null)
            {
                // Set Account Url
                dani.D_Software_D_OpenUrl_T_UrlStr(url); 
            }
            return;
        }
        #endregion



        #region adql UHD
        private void InitUhdSection()
        {
            // If the product is not installed, its tab header is collapsed and UHD_keyRow shrinks
            // to zero height.
            if (isUhdProductInstalled())
            {
                TI_studioUHD.Visibility = Visibility.Visible;
                try
                {
                    // Mode 2 is the only value that leads to the installed panel. Modes 0, 1 and
                    // 3, and any ApplicationException, lead to the demo request panel. An unlisted
                    // value keeps NotInstalled, for which the tab handler shows no panel.
                    switch (getUhdInstallationMode())
                    {

                        case 0:
                            UHD_LicState.Text = lg.DicGetString("d3d_licMode_notRequired");
                            UHD_LicState.Foreground = ColorAppearance.HighlightBrush;
                            UHD_TesterIdLbl.Visibility = Visibility.Visible;
                            String str = "";
                            // The id also goes into the main window's version line as the licId
                            // text, ": ", the id and "|", but only when a main window exists. If
                            // the lookup fails, the unavailable text is written there instead.
                            if (System.Windows.Application.Current.MainWindow != null)
                            {
                                str = lg.DicGetString("licId") + ": ";
                                try
                                {
                                    str += getUhdTesterId();
                                }
                                catch (ApplicationException exAp)
                                {
                                    tlr.Log(exAp.ToString() + "\r\n" + exAp.StackTrace, 5);
                                    str += lg.DicGetString("unavailable");
                                }
                                ((MainWindow)(System.Windows.Application.Current.MainWindow)).TB_versionInformation_var.Text = str + "|";
                            }
                            // This second lookup sits outside the inner try. If it throws, the
                            // outer catch replaces the state text with the exception message and
                            // picks the demo request panel.
                            UHD_TesterId.Text = getUhdTesterId();
                            showPageUhd = ShowPage.DemoRequest;
                            break;
                        case 1:
                            UHD_LicState.Text = lg.DicGetString("IL_demoMode");
                            UHD_LicState.Foreground = ColorAppearance.WarningBrush;
                            showPageUhd = ShowPage.DemoRequest;
                            break;
                        case 2:
                            UHD_LicState.Text = lg.DicGetString("IL_fullVersion") + " - " + getUhdLicense();
                            UHD_LicState.Foreground = ColorAppearance.AccentBrush;
                            showPageUhd = ShowPage.Installed;
                            break;
                        case 3:
                            UHD_LicState.Text = lg.DicGetString("IL_partiallyDemo");
                            UHD_LicState.Foreground = ColorAppearance.WarningBrush;
                            showPageUhd = ShowPage.DemoRequest;
                            break;
                    }
                }
                catch (ApplicationException exAp)
                {
                    tlr.Log(exAp.ToString() + "\r\n" + exAp.StackTrace, 5);
                    UHD_LicState.Foreground = ColorAppearance.WarningBrush;
                    UHD_LicState.Text = exAp.Message;
                    showPageUhd = ShowPage.DemoRequest;
                }
            }
            else
            {
                TI_studioUHD.Visibility = Visibility.Collapsed;
                UHD_keyRow.Height = new GridLength(0);
            }
            return;
        }
        /// <summary>
        /// All four UHD panels are collapsed first, so at most one is visible afterwards. This
        /// handler never shows PNL_UHD_notInstalled.
        /// </summary>
        private void TI_studioUHD_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // show studioUHD Panel
            PNL_UHD_notInstalled.Visibility = Visibility.Collapsed;
            PNL_UHD_installed.Visibility = Visibility.Collapsed;
            PNL_UHD_register.Visibility = Visibility.Collapsed;
            PNL_UHD_demoRequest.Visibility = Visibility.Collapsed;

            if (showPageUhd == ShowPage.Installed)
            {
                PNL_UHD_installed.Visibility = Visibility.Visible;
            }
            else if (showPageUhd == ShowPage.DemoRequest)
            {
                UHD_requestDemoLbl.Visibility = Visibility.Visible;
                PNL_UHD_demoRequest.Visibility = Visibility.Visible;
            }
            return;
        }
        private void BTN_UHD_website_Click(object sender, RoutedEventArgs e)
        {
            OpenProductWebsite(0);
            return;
        }
        private void BTN_UHD_shop_Click(object sender, RoutedEventArgs e)
        {
            OpenShop();
            return;
        }
        private void BTN_UHD_register_Click(object sender, RoutedEventArgs e)
        {
            PNL_UHD_notInstalled.Visibility = Visibility.Collapsed;
            PNL_UHD_installed.Visibility = Visibility.Collapsed;
            PNL_UHD_demoRequest.Visibility = Visibility.Collapsed;
            PNL_UHD_register.Visibility = Visibility.Visible;

            // Both fields are cleared each time the form opens, so values from an earlier attempt
            // do not carry over.
            TB_UHD_custId.IsEnabled = true;
            TB_UHD_pass.IsEnabled = true;
            TB_UHD_custId.Text = "";
            TB_UHD_pass.Password = "";
            return;
        }
        private void TB_UHD_pass_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                // Enter in the password box acts as the register button.
                BTN_UHD_processRegister_Click(sender, new RoutedEventArgs());
            }
            return;
        }
        private void BTN_UHD_processRegister_Click(object sender, RoutedEventArgs e)
        {
            // The overlay stays up until a result handler or the early return below hides it.
            LoadingGrid.Visibility = Visibility.Visible;
            TB_UHD_errorMsg.Text = "";

            // Any parse failure leaves -1. Worked: "abc" throws FormatException and "99999999999"
            // throws OverflowException, both leaving -1, while "0" parses to 0. All three fail the
            // check below.
            Int32 custId = -1;
            try
            {
                custId = Int32.Parse(TB_UHD_custId.Text);
            }
            catch (ArgumentNullException exAn)
            {
                tlr.Log(exAn.ToString() + "\r\n" + exAn.StackTrace, 5);
            }
            catch (FormatException exFo)
            {
                tlr.Log(exFo.ToString() + "\r\n" + exFo.StackTrace, 5);
            }
            catch (OverflowException exOf)
            {
                tlr.Log(exOf.ToString() + "\r\n" + exOf.StackTrace, 5);
            }
            if (custId <= 0)
            {
                TB_UHD_errorMsg.Text = lg.DicGetString("err_invalidKey");
                LoadingGrid.Visibility = Visibility.Hidden;
                return;
            }

            // Kept in fields so LoadUhdKey can build the request from the parsed id and the
            // password captured here.
            internalCustIdUhd = custId;
            internalPasswordUhd = TB_UHD_pass.Password.ToString();

            // The thread only forwards LoadUhdKey to this window's dispatcher and waits. The
            // request and every control update therefore run on the UI thread.
            var LoadUhdKeyThread = new Thread(LoadUhdKeyInThread);
            try
            {
                LoadUhdKeyThread.SetApartmentState(System.Threading.ApartmentState.STA);
            }
            catch (ArgumentOutOfRangeException exWpfInvOp)
            {
                tlr.Log(exWpfInvOp.ToString() + "\r\n" + exWpfInvOp.StackTrace, 5);
            }
            LoadUhdKeyThread.Name = "LoadUhdKeyThread";
            LoadUhdKeyThread.IsBackground = true;
            LoadUhdKeyThread.Start();
            return;
        }

        public delegate void LoadUhdKeyDelegate(string errTxt);
        /// <summary>
        /// Runs on the UI thread through LoadUhdKeyInThread. The id text needs at least ten
        /// characters and the password at least four, so "12345" passes the parse in the click
        /// handler but fails here. A response containing "ERROR" counts as rejected, and any other
        /// response counts as accepted.
        /// </summary>
        public void LoadUhdKey()
        {
            if (isUhdProductInstalled() == false)
            {
                return;
            }

            if (TB_UHD_custId.Text == null || TB_UHD_custId.Text.Length < 10 || TB_UHD_pass.Password.Length < 4)
            {
                LoadUhdKeyInThreadResult(lg.DicGetString("err_invalidKey"));
                return;
            }

            // try to contact order service
            try
            {
                // create request
                String urlToCheck =
                    new ProgramPreferences().OrderService +
                    "?id=" + internalCustIdUhd.ToString() + 
                    "&pass=" + Uri.EscapeDataString(internalPasswordUhd) +
                    "&version=a&type=ord-check";
                // Only the customer id is logged, not the password.
                tlr.Log("Order check for customer: " + internalCustIdUhd.ToString(), 3);

                DD fu = new DD();
                String response = fu.Production_GetSvcHtmlContent(urlToCheck);

                // show details
                if (response.Contains("ERROR"))
                {
                    LoadUhdKeyInThreadResult(lg.DicGetString("err_invalidKey"));
                    return;
                }
                else
                {
                    LoadUhdKeyInThreadResultPositive("");
                    return;
                }
            }
            catch (ApplicationException exAp)
            {
                // An ApplicationException from the request is shown as an invalid key, and the
                // overlay is hidden.
                tlr.Log(exAp.ToString() + "\r\n" + exAp.StackTrace, 5);
                LoadUhdKeyInThreadResult(lg.DicGetString("err_invalidKey"));
                return;
            }
        }
        #region delegate
        /// <summary>
        /// Shared failure path: it shows the given text and hides the overlay, leaving the form
        /// filled for another try.
        /// </summary>
        public void LoadUhdKeyInThreadResult(string errTxt)
        {
            TB_UHD_errorMsg.Text = errTxt;
            LoadingGrid.Visibility = Visibility.Hidden;
            return;
        }
        /// <summary>
        /// Stores the typed password under the UHD licence value name. If storing throws, a
        /// RETRYCANCEL box opens. An OK result only clears the error text and hides the overlay;
        /// any other result closes the window.
        /// </summary>
        public void LoadUhdKeyInThreadResultPositive(string errTxt)
        {
            LoadingGrid.Visibility = Visibility.Hidden;
            try
            {
                addApplicationRegKeyValue(TorleraCode.Proxy.valueNameUhdLicense, TB_UHD_pass.Password.ToString());
            }
            catch (ApplicationException exAp)
            {
                tlr.Log(exAp.ToString() + "\r\n" + exAp.StackTrace, 5);
                if (
                        DisplayHelper.SuperMessageBox(
                                DisplayHelper.TorbenixMessageIcon.Question,
                                "err_noSave" + "\r\n" + "err_retry",
                                DisplayHelper.TorbenixMessageButton.RETRYCANCEL
                                ) == MessageBoxResult.OK
                                )
                {
                    LoadUhdKeyInThreadResult("");
                }
                else
                {
                    this.Close();
                }
            }
        }
        void LoadUhdKeyInThread()
        {
            // Invoke blocks this worker thread until LoadUhdKey has finished on the UI thread.
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(LoadUhdKey));
            return;
        }
        #endregion
        private void BTN_UHD_processCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel jumps to the installed panel whatever the probe reported.
            showPageUhd = ShowPage.Installed;
            TI_studioUHD_MouseLeftButtonUp(null, null);
            return;
        }



        #region demo request


        /// <summary>
        /// Opens the form directly, whatever showPageUhd holds.
        /// </summary>
        private void UHD_requestDemoLbl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // show uhd demo request form
            PNL_UHD_notInstalled.Visibility = Visibility.Collapsed;
            PNL_UHD_installed.Visibility = Visibility.Collapsed;
            PNL_UHD_register.Visibility = Visibility.Collapsed;
            PNL_UHD_demoRequest.Visibility = Visibility.Visible;
            return;
        }
        private void BTN_UHD_processDemoReq_Click(object sender, RoutedEventArgs e)
        {
            // The values are captured before validation, which then edits these copies rather than
            // the text boxes.
            hd3demoReqName = TB_UHD_dr_name.Text;
            hd3demoReqForeName = TB_UHD_dr_forename.Text;
            hd3demoReqMail = TB_UHD_dr_mail.Text;
            hd3demoReqContent = TB_UHD_dr_content.Text;
            UhdErrorGridDemoReq.Visibility = Visibility.Hidden;
            UhdSuccessGridDemoReq.Visibility = Visibility.Hidden;

            // check demo request
            if (isUhdDemoRequestAllowed() == false)
            {
                return;
            }
            // The overlay appears only after validation passes, so a rejected form leaves nothing
            // to hide.
            LoadingGridUhdDemoReq.Visibility = Visibility.Visible;

            var SendUhdDemoReqThread = new Thread(SendUhdDemoReqInThread);
            try
            {
                SendUhdDemoReqThread.SetApartmentState(System.Threading.ApartmentState.STA);
            }
            catch (ArgumentOutOfRangeException exWpfInvOp)
            {
                tlr.Log(exWpfInvOp.ToString() + "\r\n" + exWpfInvOp.StackTrace, 5);
            }
            SendUhdDemoReqThread.Name = "SendUhdDemoReqThread";
            SendUhdDemoReqThread.IsBackground = true;
            SendUhdDemoReqThread.Start();
            return;
        }
        public delegate void SendUhdDemoReqDelegate(string errTxt);
        /// <summary>
        /// Each of the four fields is passed by ref through fg.Principal, which replaces its value,
        /// and only then URL-escaped into a type=demo-req request. A response containing "OK"
        /// counts as accepted. Any other response, or an ApplicationException, shows the
        /// invalid-key text in the demo error grid.
        /// </summary>
        public void SendUhdDemoReq()
        {
            if (isUhdProductInstalled() == false)
            {
                return;
            }

            // try to contact order service
            try
            {
                TorleraCode.Elektrik fg = new TorleraCode.Elektrik();
                string urlDecrypted = hd3demoReqName;
                // A fresh LscParam is created for every field, and all four calls use token 4 and
                // mode 0.
                fg.Principal(ref urlDecrypted, new TorleraCode.LscParam().GetToken(4).T_TokenStr_S_String, 0);
                string reqName = urlDecrypted;

                urlDecrypted = hd3demoReqForeName;
                fg.Principal(ref urlDecrypted, new TorleraCode.LscParam().GetToken(4).T_TokenStr_S_String, 0);
                string reqForeName = urlDecrypted;

                urlDecrypted = hd3demoReqMail;
                fg.Principal(ref urlDecrypted, new TorleraCode.LscParam().GetToken(4).T_TokenStr_S_String, 0);
                string reqMail = urlDecrypted;

                urlDecrypted = hd3demoReqContent;
                fg.Principal(ref urlDecrypted, new TorleraCode.LscParam().GetToken(4).T_TokenStr_S_String, 0);
                string reqContent = urlDecrypted;                
                
                // create request
                string urlToCheck =
                    new ProgramPreferences().OrderService +
                    "?name=" + Uri.EscapeDataString(reqName) +
                    "&forename=" + Uri.EscapeDataString(reqForeName) +
                    "&mail=" + Uri.EscapeDataString(reqMail) +
                    "&content=" + Uri.EscapeDataString(reqContent) +
                    "&version=a&type=demo-req";
                // The log line holds the whole request, including the transformed form fields.
                tlr.Log("URL to check: " + urlToCheck, 2);

                DD qw = new DD();
                String response = qw.Production_GetSvcHtmlContent(urlToCheck);
                
                // show details
                if (response.Contains("OK"))
                {
                    SendUhdDemoReqInThreadResultPositive("");
                }
                else
                {
                    SendUhdDemoReqInThreadResult(lg.DicGetString("err_invalidKey"));
                }
                return;
            }
            catch (ApplicationException exAp)
            {
                tlr.Log(exAp.ToString() + "\r\n" + exAp.StackTrace, 5);
                SendUhdDemoReqInThreadResult(lg.DicGetString("err_invalidKey"));
            }
        }



        #region delegate
        public void SendUhdDemoReqInThreadResult(string errTxt)
        {
            // The chained assignment sets both the content box and the error text to the content,
            // and a later line overwrites the error text with errTxt. Writing the fields back
            // keeps the user's input, minus the stripped characters, for a retry.
            TB_UHD_dr_content.Text = UhdErrorTbDemoReq.Text = hd3demoReqContent;
            TB_UHD_dr_forename.Text = hd3demoReqForeName;
            TB_UHD_dr_mail.Text = hd3demoReqMail;
            TB_UHD_dr_name.Text = hd3demoReqName;
            UhdErrorTbDemoReq.Text = errTxt;            
            UhdSuccessGridDemoReq.Visibility = Visibility.Hidden;
            UhdErrorGridDemoReq.Visibility = Visibility.Visible;
            LoadingGridUhdDemoReq.Visibility = Visibility.Hidden;            
            return;            
        }
        /// <summary>
        /// Hides both overlays, since either may still be up.
        /// </summary>
        public void SendUhdDemoReqInThreadResultPositive(string errTxt)
        {
            LoadingGridUhdDemoReq.Visibility = Visibility.Hidden;
            LoadingGrid.Visibility = Visibility.Hidden;
            // The registry marks are written only after the service answered with OK.
            writeUhdDemoRequestRegEntry();
            UhdSuccessGridDemoReq.Visibility = Visibility.Visible;
            UhdErrorGridDemoReq.Visibility = Visibility.Hidden;
        }
        void SendUhdDemoReqInThread()
        {
            this.Dispatcher.Invoke(DispatcherPriority.Normal, new Action(SendUhdDemoReq));
            return;
        }
        #endregion



        private bool isUhdDemoRequestAllowed()
        {
            String reqStr = lg.DicGetString("inrq_pleaseCheckPnlText") + "\r\n\r\n";
            bool showMessage = false;
            // replace stuff
            hd3demoReqContent = hd3demoReqContent.Replace(";", "");
            hd3demoReqContent = hd3demoReqContent.Replace("<", "");
            hd3demoReqContent = hd3demoReqContent.Replace(">", "");
            hd3demoReqForeName = hd3demoReqForeName.Replace(";", "");
            hd3demoReqForeName = hd3demoReqForeName.Replace("<", "");
            hd3demoReqForeName = hd3demoReqForeName.Replace(">", "");
            hd3demoReqMail = hd3demoReqMail.Replace(";", "");
            hd3demoReqMail = hd3demoReqMail.Replace("<", "");
            hd3demoReqMail = hd3demoReqMail.Replace(">", "");
            hd3demoReqName = hd3demoReqName.Replace(";", "");
            hd3demoReqName = hd3demoReqName.Replace("<", "");
            hd3demoReqName = hd3demoReqName.Replace(">", "");

            if (hd3demoReqName.Length < 3 || hd3demoReqName.Contains("@") == true)
            {
                reqStr += "- " + lg.DicGetString("inrq_invalidName") + "\r\n";
                showMessage = true;
            }
            if (hd3demoReqForeName.Length < 3 || hd3demoReqForeName.Contains("@") == true)
            {
                reqStr += "- " + lg.DicGetString("inrq_invalidFN") + "\r\n";
                showMessage = true;
            }
            if (hd3demoReqMail.Length < 5 || hd3demoReqMail.Contains("@") == false)
            {
                reqStr += "- " + lg.DicGetString("inrq_invalidMail") + "\r\n";
                showMessage = true;
            }
            if (hd3demoReqContent.Length < 10)
            {
                reqStr += "- " + lg.DicGetString("inrq_messageTooShort") + "\r\n";
                showMessage = true;
            }

            if (showMessage == true)
            {
                UhdErrorGridDemoReq.Visibility = Visibility.Visible;
                // The stripped values are written back, so the user sees what would be sent.
                TB_UHD_dr_content.Text = UhdErrorTbDemoReq.Text = hd3demoReqContent;
                TB_UHD_dr_forename.Text = hd3demoReqForeName;
                TB_UHD_dr_mail.Text = hd3demoReqMail;
                TB_UHD_dr_name.Text = hd3demoReqName;
                UhdErrorTbDemoReq.Text = reqStr;
                return false;
            }
            return true;
        }
        private void writeUhdDemoRequestRegEntry()
        {
            // DateTime.Now.Date has a zero time part, and ToString uses the current culture, so
            // the stored text follows the user's date format.
            dani.D_Software_D_WriteStringToRegistry_T_ValueNameStr_T_ValueToAddStr("studioUhdDemoRequestFilled", "yes");
            dani.D_Software_D_WriteStringToRegistry_T_ValueNameStr_T_ValueToAddStr("studioUhdDemoRequestDate", DateTime.Now.Date.ToString());
        }
        private void BTN_UHD_cancelDemoReq_Click(object sender, RoutedEventArgs e)
        {
            // Cancelling returns to the demo request panel and clears both result grids.
            showPageUhd = ShowPage.DemoRequest;
            UhdErrorGridDemoReq.Visibility = Visibility.Hidden;
            UhdSuccessGridDemoReq.Visibility = Visibility.Hidden;

            TI_studioUHD_MouseLeftButtonUp(null, null);
            return;
        }
        #endregion
        #endregion



        #region adql TC
        /// <summary>
        /// Installed and NotInstalled each show a panel here, while Register and DemoRequest leave
        /// all three collapsed.
        /// </summary>
        private void TI_trueCover_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // show TrueCover Panel
            PNL_TC_notInstalled.Visibility = Visibility.Collapsed;
            PNL_TC_installed.Visibility = Visibility.Collapsed;
            PNL_TC_register.Visibility = Visibility.Collapsed;

            if (showPageTC == ShowPage.Installed)
            {
                PNL_TC_installed.Visibility = Visibility.Visible;
            }
            else if (showPageTC == ShowPage.NotInstalled)
            {
                PNL_TC_notInstalled.Visibility = Visibility.Visible;
            }
            return;
        }
        private void InitTCSection()
        {
            if (isTCProductInstalled())
            {
                // Here the mode is a string, unlike the UHD probe. "0" and "2" lead to the
                // installed panel and "1" and "3" to the not-installed panel. Other values, or an
                // absent product, keep the NotInstalled default.
                switch (getTCInstallationMode())
                {
                    case "0":
                        TC_LicState.Text = lg.DicGetString("d3d_licMode_notRequired");
                        TC_LicState.Foreground = ColorAppearance.AccentBrush;
                        showPageTC = ShowPage.Installed;
                        break;
                    case "1":
                        TC_LicState.Text = lg.DicGetString("IL_demoMode");
                        TC_LicState.Foreground = ColorAppearance.WarningBrush;
                        showPageTC = ShowPage.NotInstalled;
                        break;
                    case "2":
                        TC_LicState.Text = lg.DicGetString("IL_fullVersion") + " - " + getTCLicense();
                        TC_LicState.Foreground = ColorAppearance.HighlightBrush;
                        showPageTC = ShowPage.Installed;
                        break;
                    case "3":
                        TC_LicState.Text = lg.DicGetString("IL_fullVersionExpired");
                        TC_LicState.Foreground = ColorAppearance.WarningBrush;
                        showPageTC = ShowPage.NotInstalled;
                        break;
                }
            }
            return;
        }
        private void BTN_TC_website_Click(object sender, RoutedEventArgs e)
        {
            OpenProductWebsite(3);
            return;
        }
        private void BTN_TC_shop_Click(object sender, RoutedEventArgs e)
        {
            OpenShop();
            return;
        }
        private void BTN_TC_register_Click(object sender, RoutedEventArgs e)
        {
            PNL_TC_installed.Visibility = Visibility.Collapsed;
            PNL_TC_notInstalled.Visibility = Visibility.Collapsed;
            PNL_TC_register.Visibility = Visibility.Visible;
            return;
        }
        private void BTN_TC_processRegister_Click(object sender, RoutedEventArgs e)
        {
            // a TrueCover key is installed as the Recode and Disc tabs install one
            bool decodeSuccessful = TB_TC_key.Text.Contains("TEST") == false
                && TB_TC_key.Text.Contains("TC-")
                && new WA_SilentLicenseInstaller().Production_InstallKey(TB_TC_key.Text, "TC_PRO");
            // The checks short-circuit, so a key that holds "TEST" or lacks "TC-" never reaches
            // the installer. Worked: "TC-TEST-1" fails on the first test.
            if (decodeSuccessful == false)
            {
                TB_TC_errorMsg.Text = lg.DicGetString("d3d_key_invalid");
                return;
            }
            // _regValid is set as soon as the install succeeds. A later failure to store the key
            // shows err_noSave but leaves it true.
            this._regValid = true;
            TB_TC_errorMsg.Text = "";
            try
            {
                addApplicationRegKeyValue(TorleraCode.Proxy.valueNameTcLicense, TB_TC_key.Text);
            }
            catch (ApplicationException exAp)
            {
                tlr.Log(exAp.ToString() + "\r\n" + exAp.StackTrace, 5);
                TB_TC_errorMsg.Text = lg.DicGetString("err_noSave");
            }
            return;
        }
        private void BTN_TC_processCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel returns to the installed panel regardless of the probe.
            showPageTC = ShowPage.Installed;
            this.TI_trueCover_MouseLeftButtonUp(null, null);
            return;
        }
        #endregion



        #region adql R
        private void TI_recode_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // show Recode Panel
            PNL_R_notInstalled.Visibility = Visibility.Collapsed;
            PNL_R_installed.Visibility = Visibility.Collapsed;
            PNL_R_register.Visibility = Visibility.Collapsed;

            if (showPageR == ShowPage.Installed)
            {
                PNL_R_installed.Visibility = Visibility.Visible;
            }
            else if (showPageR == ShowPage.NotInstalled)
            {
                PNL_R_notInstalled.Visibility = Visibility.Visible;
            }
            return;
        }
        private void InitRSection()
        {
            // Same mode mapping as InitTCSection, using the R probes.
            if (isRecodeProductInstalled())
            {
                switch (getRInstallationMode())
                {
                    case "0":
                        R_LicState.Text = lg.DicGetString("d3d_licMode_notRequired");
                        R_LicState.Foreground = ColorAppearance.AccentBrush;
                        showPageR = ShowPage.Installed;
                        break;
                    case "1":
                        R_LicState.Text = lg.DicGetString("IL_demoMode");
                        R_LicState.Foreground = ColorAppearance.WarningBrush;
                        showPageR = ShowPage.NotInstalled;
                        break;
                    case "2":
                        R_LicState.Text = lg.DicGetString("IL_fullVersion") + " - " + getRLicense();
                        R_LicState.Foreground = ColorAppearance.HighlightBrush;
                        showPageR = ShowPage.Installed;
                        break;
                    case "3":
                        R_LicState.Text = lg.DicGetString("IL_fullVersionExpired");
                        R_LicState.Foreground = ColorAppearance.WarningBrush;
                        showPageR = ShowPage.NotInstalled;
                        break;
                }
            }
            return;
        }
        private void BTN_R_website_Click(object sender, RoutedEventArgs e)
        {
            OpenProductWebsite(1);
            return;
        }
        private void BTN_R_shop_Click(object sender, RoutedEventArgs e)
        {
            OpenShop();
            return;
        }
        private void BTN_R_register_Click(object sender, RoutedEventArgs e)
        {
            PNL_R_installed.Visibility = Visibility.Collapsed;
            PNL_R_notInstalled.Visibility = Visibility.Collapsed;
            PNL_R_register.Visibility = Visibility.Visible;
            return;
        }
        private void TB_R_pass_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                BTN_R_processRegister_Click(sender, new RoutedEventArgs());
            }
            return;
        }
        /// <summary>
        /// Sorts the key by substrings. A key containing "TEST" is dropped at once. A key with
        /// "-C-" is dropped if it also contains "-A-", "-M-" or "-P-". Otherwise each marker that
        /// appears ("-C-", "RC-", "DD-", "TC-") triggers its own install, in that order. Each
        /// install overwrites decodeSuccessful, so the last match decides. Worked: a key holding
        /// both "RC-" and "DD-" is installed twice, and the DD_PRO result counts.
        /// </summary>
        private void BTN_R_processRegister_Click(object sender, RoutedEventArgs e)
        {
            // validate number
            bool decodeSuccessful = false;
                bool indicatesTest = TB_R_key.Text.Contains("TEST"); // any TEST product-key would end up in user. therefore removing operability

                // On this path and on the "-A-"/"-M-"/"-P-" path, TB_R_errorMsg keeps its previous
                // text, because it is written only in the inner else branch.
                if (indicatesTest == true)
                {
                    decodeSuccessful = false;
                }
                else
                {
                    char compoChar = 'C';
                    bool isValid = false;

                    bool isTORBENIX = TB_R_key.Text.Contains("-" + compoChar.ToString() + "-");

                    bool isForAdvanced = false;
                    if (isTORBENIX == true)
                    {
                        compoChar = 'A';

                        isForAdvanced = TB_R_key.Text.Contains("-" + compoChar.ToString() + "-");
                    }

                    bool isForMultiStrm = false;
                    if (isTORBENIX == true)
                    {
                        compoChar = 'M';

                        isForMultiStrm = TB_R_key.Text.Contains("-" + compoChar.ToString() + "-");
                    }

                    bool isForProfi = false;
                    if (isTORBENIX == true)
                    {
                        compoChar = 'P';

                        isForProfi = TB_R_key.Text.Contains("-" + compoChar.ToString() + "-");
                    }

                    if (isTORBENIX == true
                        && (
                            isForAdvanced == true
                            || isForMultiStrm == true
                            || isForProfi == true
                            )
                        )
                    {
                        decodeSuccessful = false;
                    }
                    else
                    {
                        bool isRecode = TB_R_key.Text.Contains("RC-");
                        bool isDisc = TB_R_key.Text.Contains("DD-");
                        bool is3D = TB_R_key.Text.Contains("TC-");

                        if (isTORBENIX == true)
                        {
                            isValid = true;

                            // This branch runs only when none of "-A-", "-M-" or "-P-" matched, so
                            // such a key is installed as DM_PRO.
                            string prodVal = "DM_PRO";
                            if (isForMultiStrm)
                            {
                                prodVal = "DM_MSP";
                            }
                            else if (isForProfi)
                            {
                                prodVal = "DM_PRO";
                            }
                            else if (isForAdvanced)
                            {
                                prodVal = "DM_ADV";
                            }
                            WA_SilentLicenseInstaller installTORBENIXDecoder = new WA_SilentLicenseInstaller();
                            decodeSuccessful = installTORBENIXDecoder.Production_InstallKey(TB_R_key.Text, prodVal);
                        }
                        if (isRecode == true)
                        {
                            isValid = true;

                            WA_SilentLicenseInstaller installRecodeDecoder = new WA_SilentLicenseInstaller();
                            decodeSuccessful = installRecodeDecoder.Production_InstallKey(TB_R_key.Text, "RC_PRO");
                        }

                        if (isDisc == true)
                        {
                            isValid = true;

                            WA_SilentLicenseInstaller installDDDecoder = new WA_SilentLicenseInstaller();
                            decodeSuccessful = installDDDecoder.Production_InstallKey(TB_R_key.Text, "DD_PRO");                            
                        }
                        if (is3D == true)
                        {
                            isValid = true;
                            WA_SilentLicenseInstaller install3dDecoder = new WA_SilentLicenseInstaller();
                            decodeSuccessful = install3dDecoder.Production_InstallKey(TB_R_key.Text, "TC_PRO");
                        }

                        // decodeSuccessful can become true only through an install call, and each
                        // install branch also sets isValid.
                        if (decodeSuccessful == true && isValid == true)
                        {
                            this._regValid = true;
                        }
                        // A key with none of the four markers reaches here with false and gets the
                        // invalid-key text.
                        if (decodeSuccessful == false)
                        {
                            // valid simply not valid, show error message
                            TB_R_errorMsg.Text = lg.DicGetString("d3d_key_invalid");
                        }
                        else
                        {
                            // show success
                            TB_R_errorMsg.Text = "";
                            try
                            {
                                addApplicationRegKeyValue(TorleraCode.Proxy.valueNameRcLicense, TB_R_key.Text);
                            }
                            catch (ApplicationException exAp)
                            {
                                tlr.Log(exAp.ToString() + "\r\n" + exAp.StackTrace, 5);
                                // OK re-runs the whole handler with null arguments, installs
                                // included; any other answer closes the window.
                                if (DisplayHelper.SuperMessageBox(DisplayHelper.TorbenixMessageIcon.Question, "err_noSave" + "\r\n" + "err_retry", DisplayHelper.TorbenixMessageButton.RETRYCANCEL) == MessageBoxResult.OK)
                                {
                                    this.BTN_R_processRegister_Click(null, null);
                                }
                                else
                                {
                                    this.Close();
                                }
                            }
                        }
                    }
                }
                
            return;
        }
        private void BTN_R_processCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel shows the installed panel regardless of the probe.
            showPageR = ShowPage.Installed;
            this.TI_recode_MouseLeftButtonUp(null, null);
            return;
        }
        #endregion



        #region adql D
        /// <summary>
        /// Same panel rules as the TC tab handler.
        /// </summary>
        private void TI_disc_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // show Disc Panel
            PNL_D_notInstalled.Visibility = Visibility.Collapsed;
            PNL_D_installed.Visibility = Visibility.Collapsed;
            PNL_D_register.Visibility = Visibility.Collapsed;

            if (showPageD == ShowPage.Installed)
            {
                PNL_D_installed.Visibility = Visibility.Visible;
            }
            else if (showPageD == ShowPage.NotInstalled)
            {
                PNL_D_notInstalled.Visibility = Visibility.Visible;
            }
            return;
        }
        private void InitDSection()
        {
            if (isDiscProductInstalled())
            {
                // Same mode mapping as InitTCSection, using the D probes.
                switch (getDInstallationMode())
                {
                    case "0":
                        D_LicState.Text = lg.DicGetString("d3d_licMode_notRequired");
                        D_LicState.Foreground = ColorAppearance.AccentBrush;
                        showPageD = ShowPage.Installed;
                        break;
                    case "1":
                        D_LicState.Text = lg.DicGetString("IL_demoMode");
                        D_LicState.Foreground = ColorAppearance.WarningBrush;
                        showPageD = ShowPage.NotInstalled;
                        break;
                    case "2":
                        D_LicState.Text = lg.DicGetString("IL_fullVersion") + " - " + getDLicense();
                        D_LicState.Foreground = ColorAppearance.HighlightBrush;
                        showPageD = ShowPage.Installed;
                        break;
                    case "3":
                        D_LicState.Text = lg.DicGetString("IL_fullVersionExpired");
                        D_LicState.Foreground = ColorAppearance.WarningBrush;
                        showPageD = ShowPage.NotInstalled;
                        break;
                }
            }
            return;
        }
        private void BTN_D_website_Click(object sender, RoutedEventArgs e)
        {
            OpenProductWebsite(2);
            return;
        }
        private void BTN_D_shop_Click(object sender, RoutedEventArgs e)
        {
            OpenShop();
            return;
        }
        private void BTN_D_register_Click(object sender, RoutedEventArgs e)
        {
            PNL_D_installed.Visibility = Visibility.Collapsed;
            PNL_D_notInstalled.Visibility = Visibility.Collapsed;
            PNL_D_register.Visibility = Visibility.Visible;
            return;
        }
        private void TB_D_pass_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                BTN_D_processRegister_Click(sender, new RoutedEventArgs());
            }
            return;
        }
        /// <summary>
        /// Uses the same key sorting, install order and last-match rule as
        /// BTN_R_processRegister_Click, but reads TB_D_key. A successful key is stored under the D
        /// licence value name. A retry after a storage failure re-runs this handler.
        /// </summary>
        private void BTN_D_processRegister_Click(object sender, RoutedEventArgs e)
        {
            // validate number
            bool decodeSuccessful = false;
                bool indicatesTest = TB_D_key.Text.Contains("TEST"); // any TEST product-key would end up in user. therefore removing operability

                if (indicatesTest == true)
                {
                    decodeSuccessful = false;
                }
                else
                {
                    char compoChar = 'C';
                    bool isValid = false;

                    bool isTORBENIX = TB_D_key.Text.Contains("-" + compoChar.ToString() + "-");

                    bool isForAdvanced = false;
                    if (isTORBENIX == true)
                    {
                        compoChar = 'A';

                        isForAdvanced = TB_D_key.Text.Contains("-" + compoChar.ToString() + "-");
                    }

                    bool isForMultiStrm = false;
                    if (isTORBENIX == true)
                    {
                        compoChar = 'M';

                        isForMultiStrm = TB_D_key.Text.Contains("-" + compoChar.ToString() + "-");
                    }

                    bool isForProfi = false;
                    if (isTORBENIX == true)
                    {
                        compoChar = 'P';

                        isForProfi = TB_D_key.Text.Contains("-" + compoChar.ToString() + "-");
                    }

                    if (isTORBENIX == true
                        && (
                            isForAdvanced == true
                            || isForMultiStrm == true
                            || isForProfi == true
                            )
                        )
                    {
                        decodeSuccessful = false;
                    }
                    else
                    {
                        bool isRecode = TB_D_key.Text.Contains("RC-");
                        bool isDisc = TB_D_key.Text.Contains("DD-");
                        bool is3D = TB_D_key.Text.Contains("TC-");

                        if (isTORBENIX == true)
                        {
                            isValid = true;

                            string prodVal = "DM_PRO";
                            if (isForMultiStrm)
                            {
                                prodVal = "DM_MSP";
                            }
                            else if (isForProfi)
                            {
                                prodVal = "DM_PRO";
                            }
                            else if (isForAdvanced)
                            {
                                prodVal = "DM_ADV";
                            }
                            WA_SilentLicenseInstaller installTORBENIXDecoder = new WA_SilentLicenseInstaller();
                            decodeSuccessful = installTORBENIXDecoder.Production_InstallKey(TB_D_key.Text, prodVal);
                        }
                        if (isRecode == true)
                        {
                            isValid = true;

                            WA_SilentLicenseInstaller installRecodeDecoder = new WA_SilentLicenseInstaller();
                            decodeSuccessful = installRecodeDecoder.Production_InstallKey(TB_D_key.Text, "RC_PRO");
                        }

                        if (isDisc == true)
                        {
                            isValid = true;

                            WA_SilentLicenseInstaller installDDDecoder = new WA_SilentLicenseInstaller();
                            decodeSuccessful = installDDDecoder.Production_InstallKey(TB_D_key.Text, "DD_PRO");                            
                        }
                        if (is3D == true)
                        {
                            isValid = true;
                            WA_SilentLicenseInstaller install3dDecoder = new WA_SilentLicenseInstaller();
                            decodeSuccessful = install3dDecoder.Production_InstallKey(TB_D_key.Text, "TC_PRO");
                        }

                        if (decodeSuccessful == true && isValid == true)
                        {
                            this._regValid = true;
                        }
                        if (decodeSuccessful == false)
                        {
                            // valid simply not valid, show error message
                            TB_D_errorMsg.Text = lg.DicGetString("d3d_key_invalid");
                        }
                        else
                        {
                            // show success
                            TB_D_errorMsg.Text = "";
                            try
                            {
                                addApplicationRegKeyValue(TorleraCode.Proxy.valueNameDdLicense, TB_D_key.Text);                                
                            }
                            catch (ApplicationException exAp)
                            {
                                tlr.Log(exAp.ToString() + "\r\n" + exAp.StackTrace, 5);
                                if (DisplayHelper.SuperMessageBox(DisplayHelper.TorbenixMessageIcon.Question, "err_noSave" + "\r\n" + "err_retry", DisplayHelper.TorbenixMessageButton.RETRYCANCEL) == MessageBoxResult.OK)
                                {
                                    this.BTN_D_processRegister_Click(null, null);
                                }
                                else
                                {
                                    this.Close();
                                }
                            }
                        }
                    }
                }
                
            return;
        }
        private void BTN_D_processCancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel shows the installed panel regardless of the probe.
            showPageD = ShowPage.Installed;
            this.TI_disc_MouseLeftButtonUp(null, null);
            return;
        }
        #endregion
        #endregion

    }
}
