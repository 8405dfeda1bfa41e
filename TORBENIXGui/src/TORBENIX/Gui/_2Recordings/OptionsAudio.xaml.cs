using System.Windows;
using System.Windows.Controls;

namespace TORBENIX.Gui._2Recordings
{
	/// <summary>
	/// Interaction logic for OptionsAudio.xaml
	/// </summary>
	public class OptionsAudio : Window
	{
		/// <summary>
		/// Tracks whether this window has started closing.
		/// </summary>
		private bool WindowIsClosing = false;
		internal TextBox LangListFilter;
		internal ListBox LangList;
	}
}
