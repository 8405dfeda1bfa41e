/*
 * Hosts a WebBrowser control in a window of its own, which the process page opens, points at a web
 * address and lays over its own browser area. The nested FeatureControl class holds the flag and
 * feature numbers of the urlmon Internet feature controls and declares the two urlmon functions
 * that switch such a feature on or off and query it.
 */
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Security.Permissions;
using TORBENIX.Basics;
using System.Security;

namespace TORBENIX.Gui._6Process
{
    public partial class ProcessBrowserWnd : Window
    {
        bool closingSoon;
        public ProcessBrowserWnd()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Gives owners, such as the process page, access to the WebBrowser element declared in the
        /// window's XAML.
        /// </summary>
        public WebBrowser Browser { get { return WebBrowser; } }
        #region WebGui
        void WebBrowser_Navigated(object s, NavigationEventArgs e)
        {            
        }
        #endregion
        internal class FeatureControl
        {
            /// <summary>
            /// Flags for the dwFlags argument of the urlmon calls; they pick where a feature
            /// setting applies, such as the current thread, the whole process or the registry.
            /// </summary>
            public enum FeatureScope : int
            {
                THREAD = 0x00000001,
                PROCESS = 0x00000002,
                REGISTRY = 0x00000004,
                THREAD_LOCALMACHINE = 0x00000008,
                THREAD_INTRANET = 0x00000010,
                THREAD_TRUSTED = 0x00000020,
                THREAD_INTERNET = 0x00000040,
                THREAD_RESTRICTED = 0x00000080
            }
            /// <summary>
            /// Feature numbers for the FeatureEntry argument, in the order of the urlmon feature
            /// list; MAX counts the entries and is not a feature itself.
            /// </summary>
            public enum BrowserFeature : int
            {
                OBJECT_CACHING = 0,
                ZONE_ELEVATION = 1,
                MIME_HANDLING = 2,
                MIME_SNIFFING = 3,
                WINDOW_RESTRICTIONS = 4,
                WEBOC_POPUPMANAGEMENT = 5,
                BEHAVIORS = 6,
                DISABLE_MK_PROTOCOL = 7,
                LOCALMACHINE_LOCKDOWN = 8,
                SECURITYBAND = 9,
                RESTRICT_ACTIVEXINSTALL = 10,
                VALIDATE_NAVIGATE_URL = 11,
                RESTRICT_FILEDOWNLOAD = 12,
                ADDON_MANAGEMENT = 13,
                PROTOCOL_LOCKDOWN = 14,
                HTTP_USERNAME_PASSWORD_DISABLE = 15,
                SAFE_BINDTOOBJECT = 16,
                UNC_SAVEDFILECHECK = 17,
                GET_URL_DOM_FILEPATH_UNENCODED = 18,
                TABBED_BROWSING = 19,
                SSLUX = 20,
                DISABLE_NAVIGATION_SOUNDS = 21,
                DISABLE_LEGACY_COMPRESSION = 22,
                FORCE_ADDR_AND_STATUS = 23,
                XMLHTTP = 24,
                DISABLE_TELNET_PROTOCOL = 25,
                FEEDS = 26,
                BLOCK_INPUT_PROMPTS = 27,
                MAX = 28
            }
            /// <summary>
            /// Switches one feature on or off for the scope given by the flags; the HRESULT comes
            /// back as a plain int, so failure shows as a value and not as an exception.
            /// </summary>
            [SecurityCritical, SuppressUnmanagedCodeSecurity]
            [DllImport("urlmon.dll", EntryPoint = "CoInternetSetFeatureEnabled", ExactSpelling = true)]
            [return: MarshalAs(UnmanagedType.Error)]
            static extern int CoInternetSetFeatureEnabled(int FeatureEntry, [MarshalAs(UnmanagedType.U4)] int dwFlags, bool fEnable);
            /// <summary>
            /// Asks whether a feature is on for the given scope; the result is an HRESULT in an
            /// int, not a bool.
            /// </summary>
            [SecurityCritical, SuppressUnmanagedCodeSecurity]
            [DllImport("urlmon.dll", EntryPoint = "CoInternetIsFeatureEnabled", ExactSpelling = true)]
            [return: MarshalAs(UnmanagedType.Error)]
            static extern int CoInternetIsFeatureEnabled(int FeatureEntry, int dwFlags);
        }
    }
}
