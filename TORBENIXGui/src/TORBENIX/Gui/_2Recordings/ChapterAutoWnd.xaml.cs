/*
 * Dialog that asks how chapters are added automatically: none, one every Minutes, or a fixed
 * Amount. Each button closes it with a true result. The two number buttons do so only when their
 * box holds a positive integer; otherwise the dialog stays open, and the field holds the rejected
 * number, or 0 if the text was not a number.
 */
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

        bool WindowIsClosing = false;

        /// <summary>
        /// The choice: one chapter every Minutes, else Amount chapters, else none.
        /// </summary>
        public int Minutes;
        public int Amount;

        private void SubmitNoneAutoChp_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
        }

        private void SubmitMinAutoChp_Click(object sender, RoutedEventArgs e)
        {
            if (int.TryParse(AutoChpMinRange.Text, out Minutes) && Minutes > 0)
                DialogResult = true;
        }

        private void SubmitAmountAutoChp_Click(object sender, RoutedEventArgs e)
        {
            if (int.TryParse(AutoChpAmount.Text, out Amount) && Amount > 0)
                DialogResult = true;
        }
    }
}
