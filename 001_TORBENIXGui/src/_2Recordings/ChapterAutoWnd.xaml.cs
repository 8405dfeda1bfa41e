#undef DEBUG
#undef DEBUG_NEG
#undef DEBUG_FF
#undef VIS_DEBUG
#define LIVE_AUTO
using System.Runtime.CompilerServices;
using System.Windows;

namespace TORBENIX.Gui._2Recordings {
    /// <summary>
    /// Interaction logic for ChapterAutoWnd.xaml
    /// </summary>
    public partial class ChapterAutoWnd : Window {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ChapterAutoWnd() {
            InitializeComponent();
        }

        /// <summary>
        /// Starts false, as in the title dialog; marks that closing has begun.
        /// </summary>
        bool WindowIsClosing = false;
    }
}
