/*
 * Window with fields only: a closing flag, a filtered language list, and a subtitle page box
 * inside a teletext panel.
 */
using System.Windows;
using System.Windows.Controls;

namespace TORBENIX.Gui._2Recordings
{
	/// <summary>
	/// Interaction logic for OptionsOther.xaml
	/// </summary>
	public class OptionsOther : Window
	{
		private bool WindowIsClosing = false;
		internal TextBox LangListFilter;
		internal DockPanel TeletextPagePanel;
		internal TextBox SubtitlePage;
		internal ListBox LangList;
	}
}
