/*
 * Window that shows a web page through its browser control. Writing InitialUri navigates the
 * control, and reading it returns the current source as a string, or null when no page is set.
 */
#undef DEBUG
#undef DEBUG_NEG
#undef DEBUG_FF
#undef VIS_DEBUG
#define LIVE_AUTO
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace TORBENIX.Gui._0BaseGuis
{
    /// <summary>
    /// Interaction logic for UpdateBrowserWnd.xaml
    /// </summary>
    public partial class UpdateBrowserWnd : Window
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UpdateBrowserWnd()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The page the window shows.
        /// </summary>
        public string InitialUri
        {
            get { return browser.Source == null ? null : browser.Source.ToString(); }
            // new Uri needs an absolute address, so a null or relative string throws here and the
            // page does not change.
            set { browser.Source = new Uri(value); }
        }
    }
}
