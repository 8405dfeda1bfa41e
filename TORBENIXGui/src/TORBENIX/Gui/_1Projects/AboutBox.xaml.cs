/*
 * About panel that shows the version, the licence state and an OEM page and image, with buttons
 * that open the product manager, legal and external-software windows. Its content is filled when
 * the control becomes visible: IsVisibleChanged calls RefreshProjectAboutBox, which reads
 * GlobalPublics and Session on the UI thread. The OEM page is loaded once, in the constructor,
 * from files in the Gui folder beside the program. A click on the OEM panel opens the current
 * product's info page in a browser window, but only if a page path is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Media.Imaging;
using TORBENIX.Function;
using TORBENIX.Projects;
using TORBENIX.Gui._0BaseGuis;

namespace TORBENIX.Gui._1Projects
{
    /// <summary>
    /// Interaction logic for AboutBox.xaml
    /// </summary>
    public partial class AboutBox : UserControl
    {
        /// <summary>
        /// The pages and the image of the box ship with the program, beside it.
        /// </summary>
        private static readonly string GuiFolder = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Gui");

        public AboutBox()
        {
            InitializeComponent();
            // The OEM page is loaded once at construction. RefreshProjectAboutBox does not reload
            // it.
            InitOemBrowser();
        }

        private void InitOemBrowser()
        {
            // Both files must exist, but only the HTML is read here; the stylesheet only gates the
            // load. If either file is missing, the browser stays empty and the panel keeps its
            // XAML margin.
            if (System.IO.File.Exists(System.IO.Path.Combine(GuiFolder, "oemBrowser.html")) && System.IO.File.Exists(System.IO.Path.Combine(GuiFolder, "wbStyle.css")))
            {
                oemBrowser.NavigateToString(System.IO.File.ReadAllText(System.IO.Path.Combine(GuiFolder, "oemBrowser.html")));
                PNL_oemBrowser.Margin = new Thickness(10, 20, 10, 20);
            }
        }

        private void BTN_openProdMngrWnd_Click(object sender, RoutedEventArgs e)
        {
            // The product manager opens modeless and is owned by GlobalPublics.MainWindow. The
            // legal and external-software windows below open as modal dialogs owned by the Session
            // main window.
            ProductManagerWnd prodMgr = new ProductManagerWnd();
            if (GlobalPublics.MainWindow != null)
                prodMgr.Owner = GlobalPublics.MainWindow;
            prodMgr.Show();
        }

        private void BTN_openLegalsWnd_Click(object sender, RoutedEventArgs e)
        {
            LegalsWnd legalsWin = new LegalsWnd();
            // ReviewMode is set before the window is shown.
            legalsWin.ReviewMode();
            if (Session.Instance.GetMainWindow() != null)
                legalsWin.Owner = Session.Instance.GetMainWindow();
            legalsWin.ShowDialog();
        }

        private void BTN_externalCode_Click(object sender, RoutedEventArgs e)
        {
            ExternalSWInformation externalSWInformation = new ExternalSWInformation();
            if (Session.Instance.GetMainWindow() != null)
                externalSWInformation.Owner = Session.Instance.GetMainWindow();
            externalSWInformation.ShowDialog();
        }

        #region Mouse Button Events for About Box

        private void UserControl_MouseEnter(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void UserControl_MouseLeave(object sender, MouseEventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }
        #endregion Mouse Button Events for About Box


        /// <summary>
        /// Reloads stuff from the licensing File
        /// </summary>
        public void RefreshProjectAboutBox()
        {
            // The text fields are set inside Dispatcher.Invoke, so this method may be called off
            // the UI thread. The image and handler steps after the block run on the calling
            // thread.
            this.Dispatcher.Invoke((Action)delegate()
            {
                string currentVersion = Session.Instance.Version();
                // Example: in non-beta mode with version "1.2-3" the text is "Version 1.2-3
                // (DEV:n)", and the dash replace turns it into "Version 1.2+3 (DEV:n)". A version
                // starting with a dash, such as "-5", matches "Version -" and becomes "Internal
                // Version:" plus a line break and "5 (DEV:n)". In beta mode "Prerelease -5" does
                // not match, so it becomes "Prerelease +5".
                TB_Name.Text = (((GlobalPublics.licenceType == GlobalPublics.modus.DVDIT_BETA_MODE) ? "Prerelease " : "Version ") + currentVersion + " (DEV:" + TORBENIX.Gui.Session.DEV_BuildNumber + ")").Replace("Version -", "Internal Version:\n").Replace("-", "+");
                // The info panel is only ever made visible here, never collapsed, so once shown it
                // stays shown for this control.
                if (GlobalPublics.RegID == "00000")
                    PNL_licenceUnknownInfo.Visibility = Visibility.Visible;
                // Without a full version the state reads "-", the ID label is collapsed, and the
                // ID and owner fields are emptied.
                HD3_LicState.Text = (GlobalPublics.isFullVersion) ? "ACTIVATED" : "-";
                HD3_LicId_Lbl.Visibility = (GlobalPublics.isFullVersion) ? Visibility.Visible : Visibility.Collapsed;
                HD3_LicId.Text = (GlobalPublics.isFullVersion) ? GlobalPublics.LicenceID : "";
                HD3_LicOwner.Text = (GlobalPublics.isFullVersion) ? GlobalPublics.Licence_Owner : "";
            });


            BitmapImage myBitmapImage = new BitmapImage();
            myBitmapImage.BeginInit();
            // The image path is built from GuiFolder, so the file must be in Gui/Resources beside
            // the program.
            myBitmapImage.UriSource = new Uri(System.IO.Path.Combine(GuiFolder, "Resources", "aboutbox-bg-bright-border.png"));
            myBitmapImage.EndInit();
            ImageBrush opacityMask = new ImageBrush();
            opacityMask.ImageSource = myBitmapImage;
            PNL_oem.OpacityMask = opacityMask;

            this.TB_oemTxt.MouseDown += new MouseButtonEventHandler(TextBlock_MouseLeftButtonUp);
            this.TB_oemTxt.MouseDown += new MouseButtonEventHandler(TextBlock_MouseLeftButtonUp);
            this.TB_oemTxt.MouseDown += new MouseButtonEventHandler(TextBlock_MouseLeftButtonUp);
        }

        private void UserControl_IsVisibleChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            // The refresh runs each time the control becomes visible, so the licence fields follow
            // the current GlobalPublics values.
            if ((bool)e.NewValue && e.Property == UserControl.IsVisibleProperty)
            {
                RefreshProjectAboutBox();
            }
            else
            {
            }
        }

        /// <summary>
        /// opens the product info website
        /// </summary>
        private void PNL_oem_MouseDown(Object sender, MouseButtonEventArgs e)
        {
            // The path must be non-null and longer than 6 characters; otherwise the click does
            // nothing.
            if (GlobalPublics.currentProduct.infoWebsite != null && GlobalPublics.currentProduct.infoWebsite.Length > 6)
            {
                UpdateBrowserWnd wb = new UpdateBrowserWnd();
                wb.Title = "Register Product Websites";
                // The browser window is owned by the main window but shown modeless.
                wb.Owner = Session.Instance.GetMainWindow();
                // The path is made full and turned into a file URI.
                wb.InitialUri = "file:///" + System.IO.Path.GetFullPath(GlobalPublics.currentProduct.infoWebsite);

                wb.Show();
            }
        }

        private void TextBlock_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
