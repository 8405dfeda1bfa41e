using System.Windows;
using System.Windows.Controls;

namespace TORBENIX.Gui._2Recordings
{
	/// <summary>
	/// Interaction logic for PlayerWindow.xaml
	/// </summary>
	public class PlayerWindow : Window
	{
		/// <summary>
		/// Flag telling the window to close once it has arrived.
		/// </summary>
		private bool closeWindowWhenArrived = false;
	}
}
