using System.Windows;
using System.Windows.Controls;

namespace TORBENIX.Gui._2Recordings
{
    /// <summary>
    /// Interaction logic for OpenDialogTechniportRecListItem.xaml: one recording entry in the
    /// open dialog list (RecImage, RecTitle, RecDate, RecInfo).
    /// </summary>
    public partial class OpenDialogTechniportRecListItem : UserControl
    {
        public OpenDialogTechniportRecListItem()
        {
            InitializeComponent();
        }
    }
}
