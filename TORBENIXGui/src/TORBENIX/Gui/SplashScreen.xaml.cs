/*
 * Shows the splash window and makes one of three product marks visible, chosen by the licence mode
 * in GlobalPublics.licenceType.
 */
using System.Windows;
using System.Windows.Controls;
using TORBENIX.GuiBasics;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using TORBENIX.Function;

namespace TORBENIX.Gui
{
    /// <summary>
    /// Interaction logic for SplashScreen.xaml
    /// </summary>
    public partial class SplashScreen : Window
    {
        public static bool doClose = false;
        public SplashScreen()
        {
            InitializeComponent();
            switch (GlobalPublics.licenceType)
            {
                // default is stacked with the beta case, so any mode not listed here shows the
                // beta mark. The demo and full HD modes share the full mark.
                default:
                case GlobalPublics.modus.DVDIT_BETA_MODE:
                    beta.Visibility = Visibility.Visible;
                    break;

                case GlobalPublics.modus.DVDIT_DEMO_MODE:
                case GlobalPublics.modus.DVDIT_FULL_HD_MODE:
                    full.Visibility = Visibility.Visible;
                    break;

                case GlobalPublics.modus.DVDIT_FULL_SD_MODE:
                    fullSd.Visibility = Visibility.Visible;
                    break;
            }
        }
    }
}
