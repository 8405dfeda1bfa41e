/*
 * Window with fields only: a public Timestamp, radio buttons TimeOriginal and TimeCut, and Hour,
 * Min, Sec and Milli boxes.
 */
using System.Windows;
using System.Windows.Controls;
using TORBENIX.Projects;
using TORBENIX.Gui;
using TORBENIX.Basics;
using TORBENIX.Localize;

namespace TORBENIX.Gui._2Recordings
{
	/// <summary>
	/// Interaction logic for TimeJump.xaml
	/// </summary>
	public class TimeJump : Window
	{
		/// <summary>
		/// Static, so one value is shared across all instances.
		/// </summary>
		public static bool lastJumpTimeTypeIsCut = false;

		public Timestamp time;
		private bool WindowIsClosing = false;
		internal RadioButton TimeOriginal;
		internal RadioButton TimeCut;
		internal TextBox Hour;
		internal TextBox Min;
		internal TextBox Sec;
		internal TextBox Milli;
	}
}
