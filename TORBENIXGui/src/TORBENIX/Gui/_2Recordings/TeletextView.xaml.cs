using System.Windows;
using System.Windows.Controls;
using TORBENIX.Basics;

namespace TORBENIX.Gui._2Recordings
{
	/// <summary>
	/// Interaction logic for TeletextView.xaml
	/// </summary>
	public class TeletextView : UserControl
	{
		/// <summary>
		/// Shows teletext content as rich text.
		/// </summary>
		internal RichTextBox RTB_teletext;
	}
}
