/*
 * A tile showing one background image: an ImageBrush set as the PictureBox's border brush draws it
 * stretched uniformly and centred. On mouse enter it plays the material2 storyboard and adds the
 * glow effect; on mouse leave it plays material3 and removes the effect. The constructor gives
 * both storyboards the application's standardDuration and keeps their target thicknesses.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;

namespace TORBENIX.Gui._4Menus {
	/// <summary>
	/// Interaction logic for UcBackground.xaml
	/// </summary>
	public partial class UcBackground : UserControl {
		#region setup
		public BitmapImage background { get; set; }

		private Storyboard bgSbSmaller;
		private Thickness bgTbSmaller;
		private Storyboard bgSbOriginal;
		private Thickness bgTbOriginal;

		public UcBackground (BitmapImage img) {
			InitializeComponent ();

			background = img;

			ImageBrush brush = new ImageBrush ();
			brush.ImageSource = background;
			brush.Stretch = Stretch.Uniform;
			brush.AlignmentX = AlignmentX.Center;
			brush.AlignmentY = AlignmentY.Center;
			this.PictureBox.BorderBrush = brush;

			((DoubleAnimation) (bgSbSmaller = (Storyboard) this.Resources["material2"]).Children[0]).Duration = (Duration) Application.Current.Resources["standardDuration"];
			((ThicknessAnimation) bgSbSmaller.Children[1]).Duration = (Duration) Application.Current.Resources["standardDuration"];
			// Each storyboard must hold a DoubleAnimation first and a ThicknessAnimation with a To
			// value second; otherwise the casts or .Value throw here.
			bgTbSmaller = ((ThicknessAnimation) bgSbSmaller.Children[1]).To.Value;

			((DoubleAnimation) (bgSbOriginal = (Storyboard) this.Resources["material3"]).Children[0]).Duration = (Duration)Application.Current.Resources["standardDuration"];
			((ThicknessAnimation) bgSbOriginal.Children[1]).Duration = (Duration)Application.Current.Resources["standardDuration"];
			bgTbOriginal = ((ThicknessAnimation) bgSbOriginal.Children[1]).To.Value;
			}

		#endregion

		private void Button_MouseEnter (object sender, MouseEventArgs e) {
			// The storyboard and effect change are queued on the dispatcher, so they run after the
			// current mouse event has been handled.
			this.Dispatcher.BeginInvoke (new Action (() => {
				Primitives.BeginStoryboard (bgSbSmaller);
				Primitives.Effect = Effekte.glow;
				}));
			}

		private void Button_MouseLeave (object sender, MouseEventArgs e) {
			this.Dispatcher.BeginInvoke (new Action (() => {
				Primitives.BeginStoryboard (bgSbOriginal);
				Primitives.Effect = null;
				}));
			}
		}
	}
