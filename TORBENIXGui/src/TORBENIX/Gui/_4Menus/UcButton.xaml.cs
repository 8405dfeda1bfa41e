/*
 * A tile for one menu button: imgMask is painted as the background, img becomes the opacity mask
 * of Primitives, and the Color element carries the tint brush. UpdateImages swaps only that brush
 * when the colour changes. On hover it plays the mat2 storyboard and on leaving the mat3 one, both
 * given the application's standardDuration.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using TORBENIX.Projects.DiskMenus;

namespace TORBENIX.Gui._4Menus {
	/// <summary>
	/// Interaction logic for UcButton.xaml
	/// </summary>
	public partial class UcButton : UserControl {
		#region setup

		private Storyboard btnSbSmaller;
		private Thickness btnTbSmaller;
		private Storyboard btnSbOriginal;
		private Thickness btnTbOriginal;
    public CoverElement coverElement { get; set; }

    public UcButton (CoverElement element, BitmapSource img, BitmapImage imgMask, SolidColorBrush color) {
			InitializeComponent ();
      coverElement = element;

      LayoutRoot.Opacity = 1.0;
      Background.Background = new ImageBrush (imgMask);
      Primitives.Margin = new Thickness (25, 20, 25, 20);
      Primitives.OpacityMask = new ImageBrush (img);
      Color.Background = color;
      Primitives.Background = null;

			((DoubleAnimation) (btnSbSmaller = (Storyboard) this.Resources["mat2"]).Children[0]).Duration = (Duration) Application.Current.Resources["standardDuration"];
			((ThicknessAnimation) btnSbSmaller.Children[1]).Duration = (Duration) Application.Current.Resources["standardDuration"];
			// As in UcBackground, each storyboard must hold a DoubleAnimation first and a
			// ThicknessAnimation with a To value second, or the constructor throws.
			btnTbSmaller = ((ThicknessAnimation) btnSbSmaller.Children[1]).To.Value;

			((DoubleAnimation) (btnSbOriginal = (Storyboard) this.Resources["mat3"]).Children[0]).Duration = (Duration)Application.Current.Resources["standardDuration"];
			((ThicknessAnimation) btnSbOriginal.Children[1]).Duration = (Duration)Application.Current.Resources["standardDuration"];
			btnTbOriginal = ((ThicknessAnimation) btnSbOriginal.Children[1]).To.Value;
			}
			#endregion

		/// <summary>
		/// Only the tint brush is replaced; both images stay as set in the constructor.
		/// </summary>
		public void UpdateImages (SolidColorBrush color) {
      Color.Background = color;
      }

		private void Button_MouseEnter (object sender, MouseEventArgs e) {
			// Queued on the dispatcher, so the storyboard starts after the mouse event has been
			// handled.
			this.Dispatcher.BeginInvoke (new Action (() => {Primitives.BeginStoryboard (btnSbSmaller); }));
			}

		private void Button_MouseLeave (object sender, MouseEventArgs e) {
			this.Dispatcher.BeginInvoke (new Action (() => {Primitives.BeginStoryboard (btnSbOriginal); }));
			}
		}
	}
