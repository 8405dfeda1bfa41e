#undef DEBUG
#undef DEBUG_NEG
#undef DEBUG_FF
#undef VIS_DEBUG
#define LIVE_AUTO
#define UpnpRes_EqualsOwn
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using TORBENIX.AppLogic;
using Basics;
using Projects;
using Services;
using OpenSource.UPnP;

namespace TORBENIX.Gui._2Recordings {
    /// <summary>
    /// Interaction logic for OpenDialogUpnp.xaml
    /// </summary>
    public partial class OpenDialogUpnp : System.Windows.Window {
        /// <summary>
        /// One downloadable resource of a media server item: duration text, size in bytes, url and
        /// protocol info string.
        /// </summary>
        public struct UpnpRes {
            public string duration;
            public long size;
            public string url;
            public string protocolInfo;
        }

        /// <summary>
        /// Flattened view of one item joined with its chosen resource, plus the id and the url of
        /// the device description.
        /// </summary>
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
        }

        #endregion

        #region Fields

        bool keepOnTop = false;
        /// <summary>
        /// Set when the device list is out of date and a new network scan is due.
        /// </summary>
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
        /// <summary>
        /// Null until an item has been fetched, so the first id never matches it.
        /// </summary>
        string IdLastRetrieved = null;
        #endregion

        #region Event Handlers

        /// <summary>
        /// Called by the control point for each media server found on the network.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void HandleAddedDevice(OpenSource.UPnP.UPnPSmartControlPoint sender, OpenSource.UPnP.UPnPDevice device) {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void HandleCreate(OpenSource.UPnP.UPnPDevice device, Uri URL) {
        }

        /// <summary>
        /// Called when a server leaves the network; its entries should go from the lists.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void HandleRemovedDevice(OpenSource.UPnP.UPnPSmartControlPoint sender, OpenSource.UPnP.UPnPDevice device) {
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
        /// <summary>
        /// Starts empty rather than null, so a new item can take children at once.
        /// </summary>
        private List<MyTreeViewItem> _subItems = new List<MyTreeViewItem>();

        #region Fields

        public BitmapSource Icon { get; set; }

        public string Id { get; set; }

        public Visibility PlaybackVisibility { get; set; }

        public bool IsFolder { get; set; }

        public string Device { get; set; }

        public string DeviceModel { get; set; }

        public string Size { get; set; }

        /// <summary>
        /// Size in bytes; Size holds the same value as display text.
        /// </summary>
        public long SizeL { get; set; }

        public OpenDialogUpnp.MetaUpnpItem Meta { get; set; }

        public string Name { get; set; }

        public bool IsExpanded { get; set; }

        #endregion
    }
}
