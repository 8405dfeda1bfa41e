/*
 * Dialog that finds UPnP media servers, browses the chosen server's content directory as a tree
 * filled on demand, and downloads one recording under a title the user can edit. Discovery starts
 * in the constructor and again on the rescan button. Each device found is listed on the UI thread,
 * and the first becomes selected, which loads its root folder. Selecting a recording copies its
 * name into the title box. The download button runs the transfer off the UI thread, shows progress
 * in the bar, and closes the dialog with RecList set once it finishes.
 */
#undef DEBUG
#undef DEBUG_NEG
#undef DEBUG_FF
#undef VIS_DEBUG
#define LIVE_AUTO
#define UpnpRes_EqualsOwn
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using TORBENIX.AppLogic;
using TORBENIX.Basics;
using TORBENIX.Conversion;
using TORBENIX.ProcessForm;
using OpenSource.UPnP;

namespace TORBENIX.Gui._2Recordings {
    /// <summary>
    /// Interaction logic for OpenDialogUpnp.xaml
    /// </summary>
    public partial class OpenDialogUpnp : System.Windows.Window {
        public struct UpnpRes {
            public string duration;
            public long size;
            public string url;
            public string protocolInfo;
        }

        public struct MetaUpnpItem {
            public string id;
            public string title;
            public string duration;
            public long size;
            public string url;
            public string protocolInfo;
            public string descUrl;
        }

        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OpenDialogUpnp() {
            InitializeComponent();
            txtCaption.Text = CAPTION = "UPnP media servers";
            SearchDevices();
        }

        /// <summary>
        /// Looks for the media servers of the setting UpnpDevices again.
        /// </summary>
        void SearchDevices() {
            cbbDevicesList.Items.Clear();
            tvResults.Items.Clear();
            // The setting is a semicolon-separated list with empty entries dropped, so "a;;b;"
            // yields two entries. The new control point replaces the one in scp and reports each
            // device it finds to HandleAddedDevice.
            scp = new UPnPSmartControlPoint(HandleAddedDevice, new ProgramPreferences().UpnpDevices.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
        }

        #endregion

        #region Fields

        bool keepOnTop = false;
        bool NeedUpnpDevScan;
        MetaUpnpItem inf;
        List<MetaUpnpItem> lst;

        public List<UpnpRecInfo> RecList = null;

        DateTime dtModified;
        protected UPnPSmartControlPoint scp;
        UPnPService Svc;
        System.Net.WebClient wc;
        List<BitmapSource> list;
        static string CAPTION;
        string savedExcludedDevices;
        Style styleDefault;
        string recordingTitleLast = "";
        List<System.Windows.Controls.TreeViewItem> collapsed;
        string IdLastRetrieved = null;
        #endregion

        #region Event Handlers

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void HandleAddedDevice(OpenSource.UPnP.UPnPSmartControlPoint sender, OpenSource.UPnP.UPnPDevice device) {
            // WPF controls may only be touched on their own thread, so listing the device is
            // queued on the window's dispatcher instead of running in the discovery callback.
            Dispatcher.BeginInvoke((Action)(() => HandleCreate(device, device.BaseURL)));
        }

        /// <summary>
        /// Lists the media server; the first one is shown at once.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void HandleCreate(OpenSource.UPnP.UPnPDevice device, Uri URL) {
            var item = new OpenDialogUpnpDevListItem { Tag = device };
            item.lblName.Content = device.FriendlyName + " (" + device.ModelName + ")";
            cbbDevicesList.Items.Add(item);
            // Only the first device changes the selection; later ones are appended and leave the
            // user's choice alone.
            if (cbbDevicesList.SelectedIndex < 0)
                cbbDevicesList.SelectedIndex = 0;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void HandleRemovedDevice(OpenSource.UPnP.UPnPSmartControlPoint sender, OpenSource.UPnP.UPnPDevice device) {
        }

        void cbbDevicesList_SelectionChanged(object sender, SelectionChangedEventArgs e) {
            tvResults.Items.Clear();
            var item = cbbDevicesList.SelectedItem as OpenDialogUpnpDevListItem;
            // The first content directory service of the device is used. A device without one, or
            // an empty selection, leaves Svc null and the tree empty.
            Svc = item == null ? null : ((UPnPDevice)item.Tag).GetServices(RecInfoHelper.ContentDirectory).FirstOrDefault();
            if (Svc != null)
                Fill(tvResults.Items, "0");
        }

        /// <summary>
        /// The folders and recordings of the server's folder of that id; a folder is read when
        /// it is opened.
        /// </summary>
        void Fill(ItemCollection items, string id) {
            // Fill browses through Svc, so it must only run once a server with a content directory
            // is selected. Recordings are added first, as leaf nodes tagged with their
            // UpnpRecInfo. The folder list passed to BrowseUpnp is read afterwards: each key is a
            // folder id and each value its caption.
            var folders = new List<KeyValuePair<string, string>>();
            foreach (UpnpRecInfo rec in RecInfoHelper.BrowseUpnp(Svc, id, Settings.OutputFolder, folders))
                items.Add(new TreeViewItem { Header = rec.Name, Tag = rec });
            foreach (KeyValuePair<string, string> folder in folders) {
                var folderItem = new TreeViewItem { Header = folder.Value, Tag = folder.Key };
                // A placeholder string child makes the node expandable before its contents are
                // read.
                folderItem.Items.Add("...");
                folderItem.Expanded += (sender, e) => {
                    // Only a node that still holds just the placeholder is loaded, so expanding it
                    // again does not browse twice. Clearing first removes the placeholder before
                    // the real children are added.
                    if (folderItem.Items.Count == 1 && folderItem.Items[0] is string) {
                        folderItem.Items.Clear();
                        Fill(folderItem.Items, (string)folderItem.Tag);
                    }
                };
                items.Add(folderItem);
            }
        }

        void tvResults_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e) {
            var item = e.NewValue as TreeViewItem;
            // Folder nodes carry a string id in Tag, so the cast yields null and selecting a
            // folder leaves the title unchanged.
            var rec = item != null ? item.Tag as UpnpRecInfo : null;
            if (rec != null)
                txtRecordingTitle.Text = recordingTitleLast = rec.Name;
        }

        /// <summary>
        /// Downloads the chosen recording under the title given, by the UPnP download function;
        /// once it is in, the dialog closes with it in RecList.
        /// </summary>
        void DownloadRecBtn_Click(object sender, RoutedEventArgs e) {
            var item = tvResults.SelectedItem as TreeViewItem;
            var rec = item != null ? item.Tag as UpnpRecInfo : null;
            // Selecting a folder or leaving the title blank stops here with a hint instead of
            // starting a download.
            if (rec == null || txtRecordingTitle.Text.Trim() == "") {
                txtStatus.Text = "Choose a recording.";
                return;
            }
            // The folder of the proposed destination is kept and the file name is rebuilt from the
            // trimmed title; the folder is created in case it does not exist yet.
            rec.DestFilename = RecInfoHelper.TsFileName(Path.GetDirectoryName(rec.DestFilename), txtRecordingTitle.Text.Trim());
            Directory.CreateDirectory(Path.GetDirectoryName(rec.DestFilename));
            RecList = new List<UpnpRecInfo> { rec };
            DownloadRecBtn.IsEnabled = false;
            var ticket = VideoTrackFormCheckExtension.StartUpnpDownload(rec.Url, rec.DestFilename, rec.TargetSize);
            // The progress reporting and the final status check run on a background thread, which
            // keeps the window responsive and does not keep the process alive. Every control
            // update goes back through the dispatcher.
            new Thread(() => {
                // Progress is shown as a percentage; for example, 300 of 1200 bytes gives 25. A
                // total of 0 shows 0.
                new VideoTrackFormCheckExtension().UpnpDownloadInfo((read, total) =>
                    Dispatcher.BeginInvoke((Action)(() => pbDownload.Value = total > 0 ? 100.0 * read / total : 0)));
                Dispatcher.BeginInvoke((Action)(() => {
                    // Setting DialogResult closes the dialog with true. On failure, the status
                    // message is shown and the button is enabled again for another try.
                    if (ticket.Status == TorbenixProcessStatus.Finished)
                        DialogResult = true;
                    else {
                        txtStatus.Text = "The download failed: " + ticket.Process.StatusMsg();
                        DownloadRecBtn.IsEnabled = true;
                    }
                }));
            }) { IsBackground = true }.Start();
        }

        void btnUpdateDevSearch_Click(object sender, RoutedEventArgs e) {
            SearchDevices();
        }

        void btnClose_Click(object sender, RoutedEventArgs e) {
            Close();
        }

        #endregion
    }

    public partial class OpenDialogUpnpDevListItem : System.Windows.Controls.UserControl {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public OpenDialogUpnpDevListItem() {
            InitializeComponent();
        }
    }

    public class MyTreeViewItem {
        private List<MyTreeViewItem> _subItems = new List<MyTreeViewItem>();

        #region Fields

        public BitmapSource Icon { get; set; }

        public string Id { get; set; }

        public Visibility PlaybackVisibility { get; set; }

        public bool IsFolder { get; set; }

        public string Device { get; set; }

        public string DeviceModel { get; set; }

        public string Size { get; set; }

        public long SizeL { get; set; }

        public OpenDialogUpnp.MetaUpnpItem Meta { get; set; }

        public string Name { get; set; }

        public bool IsExpanded { get; set; }

        #endregion
    }
}
