/*
 * Dialog that collects a name to search with, plus season and episode numbers when the series
 * option is checked. Submit always closes it with a true result.
 */
#undef DEBUG
#undef DEBUG_NEG
#undef DEBUG_FF
#undef VIS_DEBUG
#define LIVE_AUTO
using System.Runtime.CompilerServices;
using System.Windows;

namespace TORBENIX.Gui._2Recordings
{
    /// <summary>
    /// Interaction logic for SearchAltMeta.xaml
    /// </summary>
    public partial class SearchAltMeta : Window
    {
        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public SearchAltMeta()
        {
            InitializeComponent();
        }
        #region Fields

        string type;

        #endregion

        #endregion

        bool WindowIsClosing = false;

        #region Properties

        public int ResultEpisode { get; set; }

        public int ResultSeason { get; set; }

        public string ResultName { get; set; }

        #endregion

        /// <summary>
        /// Takes the name, and for a series its season and episode (0 where no number is given).
        /// </summary>
        private void Submit_Click(object sender, RoutedEventArgs e)
        {
            ResultName = Name.Text;
            if (RB_series.IsChecked == true)
            {
                int number;
                // A missing or non-numeric season or episode becomes 0; for example, "S2" gives 0.
                // With the series option off, both properties keep their earlier values, which are
                // 0 unless the caller set them.
                ResultSeason = int.TryParse(Season.Text, out number) ? number : 0;
                ResultEpisode = int.TryParse(Episode.Text, out number) ? number : 0;
            }
            DialogResult = true;
        }
    }
}
