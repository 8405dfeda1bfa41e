using System.Windows;
using System.Windows.Controls;

namespace TORBENIX.Gui._2Recordings
{
    /// <summary>
    /// Interaction logic for OpenDialogTechniportRecListItem.xaml
    /// </summary>
    public class OpenDialogTechniportRecListItem : UserControl
    {
        /// <summary>
        /// Parts of one recording entry in the open dialog list.
        /// </summary>
        internal Image RecImage;
        internal TextBlock RecTitle;
        internal TextBlock RecDate;
        internal TextBlock RecInfo;
    }
}
