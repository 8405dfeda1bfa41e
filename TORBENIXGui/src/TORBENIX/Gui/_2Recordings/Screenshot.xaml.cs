/*
 * Window declaring just two fields: a closing flag that starts false and a stack panel held as
 * ScreenToFile.
 */
using System.Windows;
using System.Windows.Controls;
using TORBENIX.Function;
using TORBENIX.Gui;
using TORBENIX.Projects;
using TORBENIX.Basics;
using TORBENIX.Localize;

namespace TORBENIX.Gui._2Recordings
{
	/// <summary>
	/// Interaction logic for Screenshot.xaml
	/// </summary>
	public class Screenshot : Window
	{

		private bool WindowIsClosing = false;
		internal StackPanel ScreenToFile;
	}
}
