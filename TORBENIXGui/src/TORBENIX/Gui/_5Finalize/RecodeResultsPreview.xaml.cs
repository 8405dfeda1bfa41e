/*
 * Window that sizes PNL_Results to the aspect ratio of the recode profile's resolution each time
 * the window size changes.
 */
using System.Windows;
using System.Windows.Threading;
using TORBENIX.Function;

namespace TORBENIX.Gui._5Finalize {
  public partial class RecodeResultsPreview : Window {
    readonly RecodeProfileSetting recodeProfileSetting; 

    //======================================================================================================

    public RecodeResultsPreview (RecodeProfileSetting _recodeProfileSetting) {
      InitializeComponent ();
      recodeProfileSetting = _recodeProfileSetting;
      }

    //======================================================================================================

    void Window_SizeChanged (object sender, RoutedEventArgs e) {
      // ratio is width over height, e.g. 720x576 gives 1.25. horiz needs a window wider than tall
      // whose own ratio is below the profile's, e.g. ratio 1.78 in an 800x600 window (1.33). In
      // that case the panel takes the viewport width; otherwise its width is the viewport height
      // times ratio.
      double ratio = (double) recodeProfileSetting.ResolutionX / recodeProfileSetting.ResolutionY;
      bool horiz = (ActualWidth > ActualHeight) && (ratio > ActualWidth / ActualHeight);
      PNL_Results.Width = horiz ? SV_Results.ViewportWidth : SV_Results.ViewportHeight * ratio;
      e.Handled = true;
      }

    //======================================================================================================
    }
  }
