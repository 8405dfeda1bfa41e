/*
 * Drives an export page: picking an export type in the list runs SwitchExportFunctionDetailsPanel,
 * which shows that type's options panel and remembers the type, and the type's start button builds
 * one or two settings objects from the panel and hands them to the shared DiskBurner singleton. A
 * one-second DispatcherTimer, running only while the page is visible, redraws progress, warnings
 * and results from DiskBurner's lists and unlocks the start controls once no export runs. The
 * recode part edits the profiles in Session.Instance.Settings.RecodeSettingsDict: selecting one
 * loads it into the controls, and generateNewProfile builds one back from them. The chosen disc
 * writer is shared through _writer and DiskUtil.Writer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Navigation;
using System.Windows.Shapes;
using Microsoft.Win32;
using TORBENIX.Function;
using TORBENIX.Projects;
using TORBENIX.Basics;
using ExportType = TORBENIX.Basics.Util.ExportType;
using TORBENIX.Gui._0BaseGuis;
using Res = TORBENIX.Properties.Resources;
using Strings = TORBENIX.Properties.Resources;
using TimeoutException = System.TimeoutException;
using TORBENIX.Authoring;
using StandIns.DiscWriter;
using TORBENIX.Gui._0BaseGuis._1TSDialogs;




namespace TORBENIX.Gui._5Finalize
{
	/// <summary>
	/// Interaction logic for UcFinalize.xaml
	/// </summary>
	public partial class UcFinalize : UserControl
	{
		/// <summary>
		/// Disc writer chosen in CB_rewrite_writer, set by its selection handler. While it is null,
		/// the rewrite, clear and full clear exports pass a null drive letter to
		/// RewriteExportSettings.
		/// </summary>
		private WriterInterface.WriterBase _writer;

		/// <summary>
		/// Created stopped in the constructor with a one-second interval; its Tick handler rebuilds
		/// the info, warning and result lists from DiskBurner.
		/// </summary>
		private System.Windows.Threading.DispatcherTimer _writerTimer;

		// file name of last export to Technisat Device (or USB)
		private string _lastTechnisatExportPath;
	
		#region public static string GetOutputFolder()

		/// <summary>
		/// Passes through to the session's settings, so every caller sees the folder as the
		/// settings hold it at that moment.
		/// </summary>
		public static string GetOutputFolder()
		{
			return Session.Instance.Settings.GetOutputFolder();
		}

		#endregion
		
		/// <summary>
		/// The page border's brushes as the markup set them, captured in the constructor so the
		/// None panel and the DVD state with neither box checked can restore them after other
		/// panels recolour the border.
		/// </summary>
		Brush exportPage_BorderBrush, exportPage_Background;		

		public Button CurStartBtnForEnterKey;
		
      /// <summary>
      /// Builds the page in a fixed order: the markup first, because the brushes and every later
      /// step read its elements; then the timer, the device panel's texts, the licence events, the
      /// visibility hook and the preview command; and last the list choices and the demo hint,
      /// which read the session settings and the licence. The preview command's CanExecute is
      /// forced to true, and its Executed event goes to PreviewCrop_Click.
      /// </summary>
      public UcFinalize()
      {
         InitializeComponent();

			// Read before any panel is selected, since SwitchExportFunctionDetailsPanel and
			// UpdateBgStyleImage overwrite BorderBrush and Background, and these copies are the
			// only way back.
			exportPage_BorderBrush = this.B_ExportPage.BorderBrush;
			exportPage_Background = this.B_ExportPage.Background;

			_writerTimer = new System.Windows.Threading.DispatcherTimer();
			_writerTimer.Tick += _writerTimer_Tick;
			_writerTimer.Interval = new TimeSpan(0, 0, 1);

			InitTechnisat();

			// Both events come from the shared licence object; a finished check reruns
			// UpdateSettingsRelatedElements, so the demo hint follows the licence state.
			ProductManager.Instance.License.LicenceCheckFaild += Licence_LicenceCheckFaild;
			ProductManager.Instance.License.LicenceCheckDone += Licence_LicenceCheckDone;

			// IsVisibleChanged reports a bool, which is mapped onto Visibility so that
			// VisibilityChanged takes the same argument from every caller.
			this.IsVisibleChanged += (s, e) =>
			{
				VisibilityChanged((bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed);
			};

			((TORBENIX.GuiBasics.ExtRoutedCommand)Handbrake.Commands.PreviewCrop).CanExecuteDelegate += (snd, ea) => { ea.CanExecute = true; };
			((TORBENIX.GuiBasics.ExtRoutedCommand)Handbrake.Commands.PreviewCrop).Executed += new ExecutedRoutedEventHandler(PreviewCrop_Click);

			InitExportChoices();
			UpdateSettingsRelatedElements();
      }

		#region private void InitExportChoices()

		// Split sizes of the M2TS and TS exports in MB (0: none), and the names of the compress sizes
		// that the list offers (DiskUtil.CompressSizesMb without its last, none).
		private static readonly int[] splitSizesMb = { 0, 4095, 2048, 1024, 700 };

		private static readonly string[] compressSizeNames = { "DVD 4.7 GB", "DVD 8.5 GB", "2 GB", "CD 700 MB" };

		/// <summary>
		/// Fills the lists of sizes, of recode profiles and of disc writers.
		/// </summary>
		private void InitExportChoices()
		{
			// Both splitting lists share one list object whose entries follow splitSizesMb by
			// index: entry 0 is "No split" and entry 2 is "2048 MB". GetSplitSize relies on that
			// order.
			this.CB_m2ts_splitting.ItemsSource = this.CB_ts_splitting.ItemsSource = splitSizesMb.Select(mb => mb == 0 ? "No split" : mb + " MB").ToList();
			// Starting at index 0 means a new page exports without splitting.
			this.CB_m2ts_splitting.SelectedIndex = this.CB_ts_splitting.SelectedIndex = 0;
			this.CB_sddisk_sizeCompress.ItemsSource = compressSizeNames;
			this.CB_sddisk_sizeCompress.SelectedIndex = 0;
			// The recode choices are the dictionary's keys at the time the page is built;
			// refreshRecodeList later refills CB_recode_profile, not this list.
			this.CB_sddisk_sizeRecode.ItemsSource = Session.Instance.Settings.RecodeSettingsDict.Keys.ToList();
			// When the list has writers, index 0 picks the first one; with an empty list nothing
			// is selected and _writer stays null.
			this.CB_rewrite_writer.ItemsSource = DiskUtil.Writers;
			this.CB_rewrite_writer.SelectedIndex = 0;
		}

		/// <summary>
		/// Maps the list's index to bytes. The 1024L makes the product a long, because 4095 MB is
		/// 4,293,918,720 bytes and would overflow an int. Index 2 gives 2048 × 1,048,576 =
		/// 2,147,483,648 bytes; an empty selection (-1) is clamped to index 0, which is no split.
		/// </summary>
		private long GetSplitSize(ComboBox splitting)
		{
			return splitSizesMb[Math.Max(0, splitting.SelectedIndex)] * 1024L * 1024;
		}

		/// <summary>
		/// The size in MB of the entry of the compress sizes; 4 is none (0).
		/// </summary>
		private int GetCompressSize(int index)
		{
			// Math.Max turns an empty selection (-1) into the first size instead of an index
			// error. Callers whose compress box is unchecked pass 4, so that case reads the
			// array's last entry.
			return DiskUtil.CompressSizesMb[Math.Max(0, index)];
		}

		#endregion

		#region private void InitTechnisat()

		/// <summary>
		/// Sets the device panel's captions from the resources and, for a German culture, points
		/// the device list link at the German page; other cultures keep the link from the markup.
		/// </summary>
		private void InitTechnisat()
		{
			// default values

			this.TB_deviceTechniport_title.Text = Strings.UcFinalize_ftTechnisat;
			this.RB_deviceTechniport_exportTypeDevice.Content = Strings.UcFinalize_LBL_TechniportDeviceIp;

			this.CB_deviceTechniport_useCompress.ToolTip = Strings.UcFinalize_CB_deviceTechniport_useCompress;
			this.ExportFunctionStartBtn_DeviceTechniport.Content = Strings.UcFinalize_BTN_startExportTechniport;

			this.Device_Technisat.Content = Strings.UcFinalize_LBI_itemTechnisat;

			InfoChooseExport.Content = Strings.UcFinalize_InfoExportTechnisat;

			// Initialize Content By Language-Files
			switch (InternationalHelper.GetTwoLetterCultureName())
			{
				case "de": // German
					this.HelpLinkDevList.NavigateUri = new Uri("http://wiki.videotool.example/index.php?title=FileTypes/Technisat/Geraeteliste");
					break;
				default: // English
					break;
			}
		}

		#endregion

		#region private void RB_deviceTechniport_exportTypeDevice_Checked(object sender, RoutedEventArgs e)

		/// <summary>
		/// Network target chosen: only the receiver chooser button stays usable, and both drop-down
		/// lists are disabled.
		/// </summary>
		private void RB_deviceTechniport_exportTypeDevice_Checked(object sender, RoutedEventArgs e)
		{
			this.CB_TechnisatUsbDrive.IsEnabled = false;
			this.CB_TechnisatDevice.IsEnabled = false;
			this.BTN_TechniportChooseDevice.IsEnabled = true;
		}

		#endregion

		#region private void RB_deviceTechniport_exportTypeUsb_Checked(object sender, RoutedEventArgs e)

		/// <summary>
		/// USB target chosen: only the removable drive list is usable.
		/// </summary>
		private void RB_deviceTechniport_exportTypeUsb_Checked(object sender, RoutedEventArgs e)
		{
			this.CB_TechnisatUsbDrive.IsEnabled = true;
			this.CB_TechnisatDevice.IsEnabled = false;
			this.BTN_TechniportChooseDevice.IsEnabled = false;
		
		}

		#endregion

		#region private void RB_deviceTechniport_exportTypeLocal_Checked(object sender, RoutedEventArgs e)

		/// <summary>
		/// Local device folder chosen: only the device folder list is usable.
		/// </summary>
		private void RB_deviceTechniport_exportTypeLocal_Checked(object sender, RoutedEventArgs e)
		{
			this.CB_TechnisatDevice.IsEnabled = true;
			this.CB_TechnisatUsbDrive.IsEnabled = false;
			this.BTN_TechniportChooseDevice.IsEnabled = false;
		}

		#endregion

		#region private void _writerTimer_Tick(object sender, EventArgs e)

		/// <summary>
		/// Rebuilds the whole status area from DiskBurner on each tick instead of updating it: each
		/// section is cleared and refilled, so it matches DiskBurner's current lists. The order
		/// matters, because the warning section sets PNL_ExportWarn first and a result line
		/// containing "Warning" can show it again afterwards.
		/// </summary>
		void _writerTimer_Tick(object sender, EventArgs e)
		{
			// Info
			InfoStack.Children.Clear();
			if (DiskBurner.Instance.ExportSettings.Count > 0)
			{
				for (int i = 0; i < DiskBurner.Instance.ExportSettings.Count; i++)
				{
					StackPanel stackPanel = new StackPanel();
					stackPanel.Orientation = Orientation.Horizontal;
					stackPanel.HorizontalAlignment = HorizontalAlignment.Left;

					Label label = new Label();
					label.Content = DiskBurner.Instance.ExportSettings[i].InfoText;
					stackPanel.Children.Add(label);

					Label space = new Label();
					space.Width = 10;
					stackPanel.Children.Add(space);

					// A bar is added only for entries that are visible and not active; the single
					// & evaluates both operands, with the same result as && here.
					if ((DiskBurner.Instance.ExportSettings[i].Visible) & (!DiskBurner.Instance.ExportSettings[i].Active))
					{
						PercentBar percentBar = new PercentBar();
						// The bar shows the entry's current share of its whole percent range, as
						// its ProgressPercent reports it.
						percentBar.SetPercent(DiskBurner.Instance.ExportSettings[i].ProgressPercent.GetCurrentPercentOfTotalPercentArea(false));

						stackPanel.Children.Add(percentBar);
					}

					InfoStack.Children.Add(stackPanel);
				}
			}

			// Warning
			WarnStack.Children.Clear();
			// PNL_ExportWarn is shown while any warning exists and collapsed otherwise, with each
			// warning text on its own line.
			if (DiskBurner.Instance.Warning.Count > 0)
			{
				for (int w = 0; w < DiskBurner.Instance.Warning.Count; w++)
				{
					TextBlock txtBlockWarn = new TextBlock();
					txtBlockWarn.Text = DiskBurner.Instance.Warning[w];

					WarnStack.Children.Add(txtBlockWarn);
				}

				PNL_ExportWarn.Visibility = Visibility.Visible;
			}
			else
			{
				PNL_ExportWarn.Visibility = Visibility.Collapsed;
			}

			// Error
			ErrStack.Children.Clear();
			// PNL_ExportErr is collapsed only when there are no results. An error line makes it
			// visible; with only warning or success lines, it keeps the visibility it already had.
			if (DiskBurner.Instance.Result.Count > 0)
			{
				for (int e_ = 0; e_ < DiskBurner.Instance.Result.Count; e_++)
				{

					StackPanel stackPanel = new StackPanel();
					stackPanel.Orientation = Orientation.Horizontal;

					// The line's text picks its icon: containing "Warning" wins over "Success",
					// and a line with neither counts as an error. Each icon is a path 16 wide,
					// parsed from a geometry string in the resources.
					if (DiskBurner.Instance.Result[e_].LastIndexOf("Warning") >= 0)
					{
						System.Windows.Shapes.Path warningImage = new System.Windows.Shapes.Path();

						Geometry geometry = Geometry.Parse(Strings.InfoIcon);
						warningImage.Data = geometry;
						warningImage.Width = 16;
						warningImage.Fill = new SolidColorBrush(TORBENIX.GuiBasics.Theme.WarningEndColor);
						stackPanel.Children.Add(warningImage);

						PNL_ExportWarn.Visibility = Visibility.Visible;
					}
					else if (DiskBurner.Instance.Result[e_].LastIndexOf("Success") >= 0) // Success
					{
						System.Windows.Shapes.Path okImage = new System.Windows.Shapes.Path();

						Geometry geometry = Geometry.Parse(Strings.OkIcon);
						okImage.Data = geometry;
						okImage.Width = 16;
						okImage.Fill = new SolidColorBrush(TORBENIX.GuiBasics.Theme.SuccessEndColor);
						stackPanel.Children.Add(okImage);
					}
					else // Error
					{
						System.Windows.Shapes.Path warningImage = new System.Windows.Shapes.Path();

						Geometry geometry = Geometry.Parse(Strings.WarnIcon);
						warningImage.Data = geometry;
						warningImage.Width = 16;
						warningImage.Fill = new SolidColorBrush(TORBENIX.GuiBasics.Theme.WarningEndColor);
						stackPanel.Children.Add(warningImage);

						PNL_ExportErr.Visibility = Visibility.Visible;
					}

					Label label = new Label();
					label.Content = DiskBurner.Instance.Result[e_];

					stackPanel.Children.Add(label);

					ErrStack.Children.Add(stackPanel);
				}
			}
			else
			{
				PNL_ExportErr.Visibility = Visibility.Collapsed;
			}

			// While an export runs, the shared button reads Stop and the three rewrite buttons are
			// disabled.
			if (DiskBurner.Instance.IsExporting)
			{
				ExportFunctionStartBtn.Content = Strings.UcFinalize_btnStop;
				ExportFunctionStartBtn.ToolTip = Strings.UcFinalize_btnStop;
				ExportFunctionStartBtn_RewriteClear.IsEnabled = false;
				ExportFunctionStartBtn_RewriteClearTotal.IsEnabled = false;
				ExportFunctionStartBtn_Rewrite.IsEnabled = false;
			}
			else
			{
				// Once nothing is exporting, every start button and option listed below is
				// re-enabled on each tick. Any IsEnabled = false set elsewhere on these controls,
				// such as the DVD start button in UpdateBgStyleImage, therefore lasts only until
				// the next tick while the page is visible.
				ExportFunctionStartBtn.Content = Strings.UcFinalize_btnStart;
				ExportFunctionStartBtn.ToolTip = Strings.UcFinalize_btnStart;

				// The start buttons that a start disabled are enabled again once it ended.
				foreach (Control control in new Control[] { ExportFunctionStartBtn_Device, ExportFunctionStartBtn_DeviceTechniport, ExportFunctionStartBtn_Recode,
				                                  ExportFunctionStartBtn_M2TS, ExportFunctionStartBtn_TS, ExportFunctionStartBtn_MPEGElement, ExportFunctionStartBtn_MPEGPS,
				                                  ExportFunctionStartBtn_HdDisk, CB_hddisk_write, CB_hddisk_iso, ExportFunctionStartBtn_DvdDisk, CB_sddisk_write, CB_sddisk_iso,
				                                  CB_sddisk_useTrueCover, CB_sddisk_useCompress, CB_sddisk_useRecode, ExportFunctionStartBtn_Rewrite, CB_rewrite_writer,
				                                  RB_rewrite_source_iso, RB_rewrite_source_folder, BTN_rewrite_selectSource, TB_rewrite_sourcePath,
				                                  ExportFunctionStartBtn_RewriteClear, ExportFunctionStartBtn_RewriteClearTotal })
					control.IsEnabled = true;
			}
		}

		/// <summary>
		/// The shared button stops the running export.
		/// </summary>
		private void ExportFunctionStartBtn_Click(object sender, RoutedEventArgs e)
		{
			// Stops whatever DiskBurner is running; the next tick restores the Start text.
			DiskBurner.Instance.Stop();
		}

		/// <summary>
		/// Logs the full exception under the page's selected type and the given log type, giving a
		/// title such as "Export M2TS (SplitM2TS)", and shows only the message to the user.
		/// </summary>
		private void ShowAndLogExport_Exception(ExportErrorLog.ExportType type, Exception ex)
		{
			Util.Debug("Export " + this.selectedExportType + " (" + type + ")", ex.ToString());
			MessageBox.Show(ex.Message, "Export", MessageBoxButton.OK, MessageBoxImage.Warning);
		}

		#endregion


		#region public void UpdateSettingsRelatedElements()

		/// <summary>
		/// Update Elements is called whenever settings are updated
		/// </summary>
		public void UpdateSettingsRelatedElements()
		{
			// The demo hint is the one element refreshed here; Licence_LicenceCheckDone reaches
			// this method through the main window's UcFinalize.
			ShowHideDemoHint();
		}


		#endregion

		#region public void VisibilityChanged(Visibility v)

		/// <summary>
		/// The timer runs only while the page is visible, so progress is not redrawn in the
		/// background.
		/// The page shows the export's state as soon as it is shown, not a second later.
		/// </summary>
		public void VisibilityChanged(Visibility v)
		{
			if (v == Visibility.Visible)
			{
				_writerTimer_Tick(_writerTimer, EventArgs.Empty);
				_writerTimer.Start();
			}
			else
			{
				_writerTimer.Stop();
			}
		}

		#endregion


		void Licence_LicenceCheckFaild(object sender, ErrorEventArgs e)
		{
			MessageBox.Show("", "Export - LicCheckFaild", MessageBoxButton.OK, MessageBoxImage.Error);
		}

		void Licence_LicenceCheckDone(object sender, EventArgs e)
		{
			// Queued on the control's dispatcher, so the updates run on its UI thread whatever
			// thread raised the event. The main window is checked for null first, and any
			// exception is swallowed, so a failed refresh never reaches the licence code.
			Dispatcher.BeginInvoke(new Action(() =>
			{
				try
				{
					if (Session.Instance.GetMainWindow() != null)
					{
						Session.Instance.GetMainWindow().UcFinalize.UpdateSettingsRelatedElements();
						Session.Instance.GetMainWindow().UcProjects.aboutBox.RefreshProjectAboutBox();
					}
				}
				catch (Exception)
				{
				}
			}));
		}


		#region private void LBI_HdDisk_Selected(object sender, RoutedEventArgs e)

		/// <summary>
		/// Each list item's handler switches to its own panel; only the device item refreshes its
		/// drive and device lists first.
		/// </summary>
		private void LBI_HdDisk_Selected(object sender, RoutedEventArgs e)
		{
			SwitchExportFunctionDetailsPanel(ExportType.HdDisk);
		}

		#endregion

		#region private void LBI_DvdDisk_Selected(object sender, RoutedEventArgs e)

		private void LBI_DvdDisk_Selected(object sender, RoutedEventArgs e)
		{
			SwitchExportFunctionDetailsPanel(ExportType.SdDisk);
		}

		#endregion

		#region private void LBI_Device_Selected(object sender, RoutedEventArgs e)

		private void LBI_Device_Selected(object sender, RoutedEventArgs e)
		{
			SwitchExportFunctionDetailsPanel(ExportType.Device);
		}

		#endregion

		#region private void LBI_DeviceTechniport_Selected(object sender, RoutedEventArgs e)

		private void LBI_DeviceTechniport_Selected(object sender, RoutedEventArgs e)
		{
			// The removable drives and the device folders, as they are now.
			this.CB_TechnisatUsbDrive.ItemsSource = DriveInfo.GetDrives().Where(d => d.DriveType == DriveType.Removable).Select(d => d.RootDirectory.FullName).ToList();
			this.CB_TechnisatDevice.ItemsSource = TORBENIX.TS.TechnisatDeviceManager.Devices();
			// Index 0 picks the first drive and the first device folder; when a list is empty
			// there is no entry to select, and a start that reads its SelectedItem then fails.
			this.CB_TechnisatUsbDrive.SelectedIndex = this.CB_TechnisatDevice.SelectedIndex = 0;
			SwitchExportFunctionDetailsPanel(ExportType.DeviceTechniport);
		}

		#endregion

		#region private void LBI_Recode_Selected(object sender, RoutedEventArgs e)

		private void LBI_Recode_Selected(object sender, RoutedEventArgs e)
		{
			SwitchExportFunctionDetailsPanel(ExportType.Recode);
		}

		#endregion

		#region private void LBI_M2TS_Selected(object sender, RoutedEventArgs e)

		private void LBI_M2TS_Selected(object sender, RoutedEventArgs e)
		{
			SwitchExportFunctionDetailsPanel(ExportType.M2TS);
		}

		#endregion

		#region private void LBI_TS_Selected(object sender, RoutedEventArgs e)

		private void LBI_TS_Selected(object sender, RoutedEventArgs e)
		{
			SwitchExportFunctionDetailsPanel(ExportType.Ts);
		}

		#endregion

		#region private void LBI_MPEGElement_Selected(object sender, RoutedEventArgs e)

		private void LBI_MPEGElement_Selected(object sender, RoutedEventArgs e)
		{
			SwitchExportFunctionDetailsPanel(ExportType.MpegElement);
		}

		#endregion

		#region private void LBI_MPGEPS_Selected(object sender, RoutedEventArgs e)

		private void LBI_MPGEPS_Selected(object sender, RoutedEventArgs e)
		{
			SwitchExportFunctionDetailsPanel(ExportType.MpegPs);
		}

		#endregion

		#region private void LBI_ReWrite_Selected(object sender, RoutedEventArgs e)

		private void LBI_ReWrite_Selected(object sender, RoutedEventArgs e)
		{
			SwitchExportFunctionDetailsPanel(ExportType.ReWrite);
		}

		#endregion


		/// <summary>
		/// The panel chosen last, passed into the export settings and the error log; it holds
		/// default(ExportType) until an item is selected.
		/// </summary>
		private ExportType selectedExportType;

		/// <summary>
		/// Shows exactly one details panel and colours the page border like the chosen list item.
		/// Every panel is hidden first, so a type that reaches the default branch leaves all of
		/// them hidden while the page border stays visible.
		/// </summary>
		private void SwitchExportFunctionDetailsPanel(ExportType selectedExportType)
		{
			this.selectedExportType = selectedExportType;

			this.ExportFunctionDetailsPanel_HdDisk.Visibility = Visibility.Collapsed;
			this.ExportFunctionDetailsPanel_DvdDisk.Visibility = Visibility.Collapsed;
			this.ExportFunctionDetailsPanel_Device.Visibility = Visibility.Collapsed;
			this.ExportFunctionDetailsPanel_DeviceTechniport.Visibility = Visibility.Collapsed;
			this.ExportFunctionDetailsPanel_RECODE.Visibility = Visibility.Collapsed;
			this.ExportFunctionDetailsPanel_M2TS.Visibility = Visibility.Collapsed;
			this.ExportFunctionDetailsPanel_TS.Visibility = Visibility.Collapsed;
			this.ExportFunctionDetailsPanel_M2TS.Visibility = Visibility.Collapsed;
			this.ExportFunctionDetailsPanel_MPEGElement.Visibility = Visibility.Collapsed;
			this.ExportFunctionDetailsPanel_MPEGPS.Visibility = Visibility.Collapsed;
			this.ExportFunctionDetailsPanel_Rewrite.Visibility = Visibility.Collapsed;
			this.ExportFunctionDetailsPanel_None.Visibility = Visibility.Collapsed;
			this.B_ExportPage.Visibility = Visibility.Visible;
			this.PNL_deviceTechniport_exportTypeDevice.IsEnabled = false; //Technisat Geräteliste immer ausgeschaltet

			// Without a valid licence the network target is disabled; if it was checked, the USB
			// target is checked in its place.
			if (ProductManager.Instance.License.LicenceValid == false)
			{
				this.RB_deviceTechniport_exportTypeDevice.IsEnabled = false;

				if (RB_deviceTechniport_exportTypeDevice.IsChecked == true)
				{
					this.RB_deviceTechniport_exportTypeUsb.IsChecked = true;
				}
			}
			else
			{
				this.RB_deviceTechniport_exportTypeDevice.IsEnabled = true;
			}

			switch (selectedExportType)
			{
				// None resets both brushes to the captured defaults and hides the hint; the type
				// cases below set only BorderBrush.
				case ExportType.None:
					this.ExportFunctionDetailsPanel_None.Visibility = Visibility.Visible;
					this.B_ExportPage.BorderBrush = exportPage_BorderBrush;
					this.B_ExportPage.Background = exportPage_Background;
					this.InfoChooseExport.Visibility = Visibility.Collapsed;
					break;

				// Each type case shows its panel, sets and shows the hint text, and takes the
				// border brush from its own list item.
				case ExportType.HdDisk:
					this.ExportFunctionDetailsPanel_HdDisk.Visibility = Visibility.Visible;
					this.InfoChooseExport.Content = Strings.UcFinalize_InfoExportHddisk;
					this.InfoChooseExport.Visibility = Visibility.Visible;
					this.B_ExportPage.BorderBrush = this.HDDISK.BorderBrush;
					break;

				case ExportType.SdDisk:
					this.ExportFunctionDetailsPanel_DvdDisk.Visibility = Visibility.Visible;
					this.InfoChooseExport.Content = Strings.UcFinalize_InfoExportDVD;
					this.InfoChooseExport.Visibility = Visibility.Visible;
					this.B_ExportPage.BorderBrush = this.LBI_DvdDisk.BorderBrush;
					break;

				case ExportType.Device:
					this.ExportFunctionDetailsPanel_Device.Visibility = Visibility.Visible;
					this.InfoChooseExport.Content = Strings.UcFinalize_InfoExportTechnisat;
					this.InfoChooseExport.Visibility = Visibility.Visible;
					this.B_ExportPage.BorderBrush = this.LBI_Device.BorderBrush;
					break;

				case ExportType.DeviceTechniport:
					this.ExportFunctionDetailsPanel_DeviceTechniport.Visibility = Visibility.Visible;
					this.InfoChooseExport.Content = Strings.UcFinalize_InfoExportTechnisat;
					this.InfoChooseExport.Visibility = Visibility.Visible;
					this.B_ExportPage.BorderBrush = this.Device_Technisat.BorderBrush;
					break;

				case ExportType.Recode:
					this.ExportFunctionDetailsPanel_RECODE.Visibility = Visibility.Visible;
					this.InfoChooseExport.Content = Strings.UcFinalize_InfoExportRecode;
					this.InfoChooseExport.Visibility = Visibility.Visible;
					this.B_ExportPage.BorderBrush = this.Recode.BorderBrush;
					break;

				case ExportType.M2TS:
					this.ExportFunctionDetailsPanel_M2TS.Visibility = Visibility.Visible;
					this.InfoChooseExport.Content = Strings.UcFinalize_InfoExportM2TS;
					this.InfoChooseExport.Visibility = Visibility.Visible;
					this.B_ExportPage.BorderBrush = this.LBI_M2TS.BorderBrush;
					break;

				case ExportType.Ts:
					this.ExportFunctionDetailsPanel_TS.Visibility = Visibility.Visible;
					this.InfoChooseExport.Content = Strings.UcFinalize_InfoExportTS;
					this.InfoChooseExport.Visibility = Visibility.Visible;
					this.B_ExportPage.BorderBrush = this.LBI_TS.BorderBrush;
					break;

				case ExportType.MpegElement:
					this.ExportFunctionDetailsPanel_MPEGElement.Visibility = Visibility.Visible;
					this.InfoChooseExport.Content = Strings.UcFinalize_InfoExportMPEGElement;
					this.InfoChooseExport.Visibility = Visibility.Visible;
					this.B_ExportPage.BorderBrush = this.LBI_MPEGElement.BorderBrush;
					break;

				case ExportType.MpegPs:
					this.ExportFunctionDetailsPanel_MPEGPS.Visibility = Visibility.Visible;
					this.InfoChooseExport.Content = Strings.UcFinalize_InfoExportMPEGPS;
					this.InfoChooseExport.Visibility = Visibility.Visible;
					this.B_ExportPage.BorderBrush = this.LBI_MPEGPS.BorderBrush;
					break;

				case ExportType.ReWrite:
					this.ExportFunctionDetailsPanel_Rewrite.Visibility = Visibility.Visible;
					this.InfoChooseExport.Content = Strings.UcFinalize_InfoExportReWrite;
					this.InfoChooseExport.Visibility = Visibility.Visible;
					this.B_ExportPage.BorderBrush = this.LBI_ReWrite.BorderBrush;
					break;

				default:
					break;
			}
		}

		#region private void UpdateBgStyleImage()

		/// <summary>
		/// Follows the DVD iso and write boxes. Iso alone gives a black border and the file
		/// picture. Neither box disables the DVD start button and restores the default brushes. Any
		/// other combination, including a null IsChecked, shows the disc picture and enables the
		/// button.
		/// </summary>
		private void UpdateBgStyleImage()
		{
			if ((this.CB_sddisk_iso.IsChecked == true) && (this.CB_sddisk_write.IsChecked == false))
			{
				this.B_ExportPage.BorderBrush = Brushes.Black;
				this.IMG_bgStyleDisk.Visibility = Visibility.Collapsed;
				this.IMG_bgStyleFile.Visibility = Visibility.Visible;
				this.InfoChooseExport.Content = Strings.UcFinalize_InfoExportDVD1;
			}
			else if ((this.CB_sddisk_iso.IsChecked == false) && (this.CB_sddisk_write.IsChecked == false))
			{
				this.B_ExportPage.BorderBrush = exportPage_BorderBrush;
				this.B_ExportPage.Background = exportPage_Background;
				this.ExportFunctionStartBtn_DvdDisk.IsEnabled = false;
				this.IMG_bgStyleDisk.Visibility = Visibility.Collapsed;
				this.IMG_bgStyleFile.Visibility = Visibility.Collapsed;
				this.InfoChooseExport.Content = Strings.UcFinalize_InfoExportDVD1;
			}
			else
			{
				this.B_ExportPage.BorderBrush = this.LBI_DvdDisk.BorderBrush;
				this.ExportFunctionStartBtn_DvdDisk.IsEnabled = true;
				this.IMG_bgStyleDisk.Visibility = Visibility.Visible;
				this.IMG_bgStyleFile.Visibility = Visibility.Collapsed;
			}
		}

		#endregion

		#region private void ExportFunctionStartBtn_HdDisk_Click(object sender, RoutedEventArgs e)

		/// <summary>
		/// One button both starts and stops: when DiskBurner's active settings are HD disc settings
		/// it stops them; otherwise it starts an HD disc export.
		/// </summary>
		private void ExportFunctionStartBtn_HdDisk_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if ((DiskBurner.Instance.ActiveExportSettings is BDOnDiskExportSettings))
				{
					DiskBurner.Instance.Stop();

					ExportFunctionStartBtn.Content = Strings.UcFinalize_btnStart;
					ExportFunctionStartBtn.ToolTip = Strings.UcFinalize_btnStart;
				}
				else
				{
					// The options and the button are locked before the conflict check and unlocked
					// again if conflicts are found.
					this.CB_hddisk_write.IsEnabled = false;
					this.CB_hddisk_iso.IsEnabled = false;
					this.ExportFunctionStartBtn_HdDisk.IsEnabled = false;

					if (CheckForExportConflicts(ExportType.HdDisk).Count == 0)
					{
						// Two settings of the same type are passed. The first has its three
						// leading flags false; the second carries the iso and write choices and
						// true. Both carry the compress choice. A (bool) cast throws on a null
						// IsChecked, and the catch reports it.
						DiskBurner.Instance.Start(new BackgroundTaskList(), new BDOnDiskExportSettings(false, false, false, (bool)this.CB_hddisk_useCompress.IsChecked),
						                          new BDOnDiskExportSettings((bool)this.CB_hddisk_iso.IsChecked, (bool)this.CB_hddisk_write.IsChecked, true, (bool)this.CB_hddisk_useCompress.IsChecked));
						// While it runs, the button stops it.
						this.ExportFunctionStartBtn_HdDisk.IsEnabled = true;
					}
					else
					{
						this.CB_hddisk_write.IsEnabled = true;
						this.CB_hddisk_iso.IsEnabled = true;
						this.ExportFunctionStartBtn_HdDisk.IsEnabled = true;
					}
				}
			}
			catch (Exception ex)
			{
				// On failure the shared button is reset to Start before the exception is logged
				// and shown.
				ExportFunctionStartBtn.Content = Strings.UcFinalize_btnStart;
				ExportFunctionStartBtn.ToolTip = Strings.UcFinalize_btnStart;
				ShowAndLogExport_Exception(ExportErrorLog.ExportType.Dvd, ex);
			}
		}

		#endregion

		#region private void ExportFunctionStartBtn_DvdDisk_Click(object sender, RoutedEventArgs e)

		/// <summary>
		/// Locks every DVD option before the conflict check. An exception in the try is only
		/// reported, and the timer tick unlocks the controls once DiskBurner is not exporting.
		/// </summary>
		private void ExportFunctionStartBtn_DvdDisk_Click(object sender, RoutedEventArgs e)
		{
			this.CB_sddisk_write.IsEnabled = false;
			this.CB_sddisk_iso.IsEnabled = false;
			this.CB_sddisk_useTrueCover.IsEnabled = false;
			this.CB_sddisk_useCompress.IsEnabled = false;
			this.CB_sddisk_useRecode.IsEnabled = false;
			this.ExportFunctionStartBtn_DvdDisk.IsEnabled = false;

			if (CheckForExportConflicts(ExportType.SdDisk).Count == 0)
			{
				// burnOnDisk is true when iso or write is checked and also when both are
				// unchecked, so with two-state boxes it is true in every combination: iso false
				// and write false make the last term true.
				try
				{
					// Spalte Burn On Disk (dritter Parameter 'inputFile') soll exportieren wenn
					// - entweder iso oder write gecheckt ist
					// - oder wenn weder iso noch write gecheckt ist, dann soll er dennoch exportieren
					bool burnOnDisk = ((bool)this.CB_sddisk_iso.IsChecked) || ((bool)this.CB_sddisk_write.IsChecked) ||
					                  (((bool)this.CB_sddisk_iso.IsChecked == false) && ((bool)this.CB_sddisk_write.IsChecked == false));

					// A dvdauthor that still runs is ended first, when the user agrees.
					if (Process.GetProcessesByName("dvdauthor").Length > 0)
						ShowAndKillOtherProcess();

					// A warning when the recoded titles do not fit the disc.
					RecodeProfileSetting recode = this.GetRecodeSettingsOrTemporaryProfile((bool)CB_sddisk_useRecode.IsChecked, (string)CB_sddisk_sizeRecode.SelectedItem);
					// The profile's bit rate is computed at its target resolution, or at 0 × 0
					// when it keeps the source resolution, and divided by 1000 for
					// TotalBandwidthKbs; CheckSDDVDAuthoringExportSize multiplies it back by 1000.
					if (recode != null)
						CheckSDDVDAuthoringExportSize(null, new DiskExportOption { TotalBandwidthKbs = FunctionRecode.Bitrate(recode, recode.KeepResolution ? 0 : recode.ResolutionX, recode.KeepResolution ? 0 : recode.ResolutionY, 25) / 1000.0 }, null);

					// The compress index is the chosen size when compression is checked and 4
					// otherwise. The task list carries the menu picture and menu video steps. As
					// with HD, the first settings have their three leading flags false, and the
					// second hold iso, write and burnOnDisk, with a trailing false and true
					// respectively.
					DiskBurner.Instance.Start
						(new BackgroundTaskList(new ProTools.MenuPictures(), new ProTools.MenuVideos()),
						 new DvdOnDiskExportSettings(false, false, false, (bool)this.CB_sddisk_useTrueCover.IsChecked, this.GetCompressSize(this.CB_sddisk_useCompress.IsChecked == true ? this.CB_sddisk_sizeCompress.SelectedIndex : 4), recode, false, this.selectedExportType),
						 new DvdOnDiskExportSettings((bool)this.CB_sddisk_iso.IsChecked, (bool)this.CB_sddisk_write.IsChecked, burnOnDisk, (bool)this.CB_sddisk_useTrueCover.IsChecked, this.GetCompressSize(this.CB_sddisk_useCompress.IsChecked == true ? this.CB_sddisk_sizeCompress.SelectedIndex : 4), recode, true, this.selectedExportType));
				}
				catch (Exception ex)
				{
					ShowAndLogExport_Exception(ExportErrorLog.ExportType.Dvd, ex);
				}
			}
			else
			{
				this.CB_sddisk_write.IsEnabled = true;
				this.CB_sddisk_iso.IsEnabled = true;
				this.CB_sddisk_useTrueCover.IsEnabled = true;
				this.CB_sddisk_useRecode.IsEnabled = true;
				this.CB_sddisk_useCompress.IsEnabled = true;
				this.ExportFunctionStartBtn_DvdDisk.IsEnabled = true;
			}
		}

		#endregion

		#region private void ExportFunctionStartBtn_Device_Click(object sender, RoutedEventArgs e)

		/// <summary>
		/// Starts a device export with a single M2tsExportSettings; compression picks size index 0
		/// when checked and index 4 otherwise.
		/// </summary>
		private void ExportFunctionStartBtn_Device_Click(object sender, RoutedEventArgs e)
		{
			this.ExportFunctionStartBtn_Device.IsEnabled = false;

			if (CheckForExportConflicts(ExportType.Device).Count == 0)
			{
				try
				{
					DiskBurner.Instance.Start(new BackgroundTaskList(),
					                          new M2tsExportSettings(false, false, this.GetCompressSize(this.CB_device_useCompress.IsChecked == true ? 0 : 4), AuthoringSmoothnessFactor.SmoothnessFactor, false, this.selectedExportType));
				}
				catch (Exception ex)
				{
					ShowAndLogExport_Exception(ExportErrorLog.ExportType.Device, ex);
				}
			}
			else
			{
				this.ExportFunctionStartBtn_Device.IsEnabled = true;
			}
		}

		#endregion

		#region private void ExportFunctionStartBtn_DeviceTechniport_Click(object sender, RoutedEventArgs e)

		/// <summary>
		/// Exports to the receiver in one of three ways, chosen by the radio buttons: a local
		/// device folder, the network address (passed as a null target) or a removable drive's
		/// root.
		/// </summary>
		private void ExportFunctionStartBtn_DeviceTechniport_Click(object sender, RoutedEventArgs e)
		{
			this.ExportFunctionStartBtn_DeviceTechniport.IsEnabled = false;

			if (CheckForExportConflicts(ExportType.DeviceTechniport).Count == 0)
			{
				try
				{
					string selectedDevice;

					if (RB_deviceTechniport_exportTypeLocal.IsChecked == true)
					{
						// The path is SaveFolderPath, the device name and a backslash joined as
						// they are, with no separator inserted between SaveFolderPath and the
						// name.
						selectedDevice = TORBENIX.TS.TechnisatDeviceManager.SaveFolderPath + this.CB_TechnisatDevice.SelectedItem + "\\";
					}
					else if (RB_deviceTechniport_exportTypeDevice.IsChecked == true)
					{
						// over the network, to the receiver chosen
						selectedDevice = null;
					}
					else
					{
						// With no removable drive selected, SelectedItem is null and ToString
						// throws; the catch unlocks the button and reports it.
						selectedDevice = this.CB_TechnisatUsbDrive.SelectedItem.ToString();
					}

					// The open project's recordings are the timeline. An active music track blocks
					// this export and shows a message instead. With no recordings at all, the
					// first recording's name throws, and the catch below reports it.
					List<AudioTrack> audioTracks = Session.Instance.CurrentProject.VideoTracks.SelectMany(v => v.Tracks.AudioTracks).ToList();

					if (audioTracks.Exists(a => a.Active && a.TrackType == TrackType.Music) == false)
					{
						// The remembered file name is a timestamp prefix followed by the first
						// recording's file name. It is shared by the fields that read
						// _lastTechnisatExportPath.
						_lastTechnisatExportPath = TORBENIX.Basics.Util.GenerateTechnisatExportTimestamp() + System.IO.Path.GetFileName(Session.Instance.CurrentProject.VideoTracks[0].FileSegments[0]);
						// Two settings run in order in one call: a plain M2TS export, then the
						// device export, which gets the target and the remembered file name. Both
						// use the same compress choice.
						DiskBurner.Instance.Start(new BackgroundTaskList(),
						                          new M2tsExportSettings(false, false, this.GetCompressSize(this.CB_deviceTechniport_useCompress.IsChecked == true ? 0 : 4), AuthoringSmoothnessFactor.SmoothnessFactor, false, this.selectedExportType),
						                          new TechnisatM2tsExportSettings(false, false, selectedDevice, _lastTechnisatExportPath,
						                                                          this.GetCompressSize(this.CB_deviceTechniport_useCompress.IsChecked == true ? 0 : 4), AuthoringSmoothnessFactor.SmoothnessFactor, false));
					}
					else
					{
						System.Windows.MessageBox.Show(Strings.QuickExport_GEMA, Strings.QuickExport_DEV, MessageBoxButton.OK, MessageBoxImage.Warning);
						this.ExportFunctionStartBtn_DeviceTechniport.IsEnabled = true;
					}
				}
				catch (Exception ex)
				{
					this.ExportFunctionStartBtn_DeviceTechniport.IsEnabled = true;
					ShowAndLogExport_Exception(ExportErrorLog.ExportType.DeviceTechniport, ex);
				}
			}
			else
			{
				this.ExportFunctionStartBtn_DeviceTechniport.IsEnabled = true;
			}
		}

		#endregion


		private void ExportFunctionStartBtn_Recode_Click(object sender, RoutedEventArgs e)
		{
			// Sets the shared button text to Start before locking its own button.
			ExportFunctionStartBtn.Content = Strings.UcFinalize_btnStart;
			ExportFunctionStartBtn.ToolTip = Strings.UcFinalize_btnStart;

			this.ExportFunctionStartBtn_Recode.IsEnabled = false;

			if (CheckForExportConflicts(ExportType.Recode).Count == 0)
			{
				try
				{
					// With use set to true, the helper always returns a profile: the stored one
					// for a known name, otherwise one built from the page's values and marked
					// temporary.
					DiskBurner.Instance.Start(new BackgroundTaskList(),
					                          new RecodeSettings(false, false, this.GetRecodeSettingsOrTemporaryProfile(true, (string) CB_recode_profile.SelectedItem), false));
				}
				catch (Exception ex)
				{
					this.ExportFunctionStartBtn_Recode.IsEnabled = true;
					ShowAndLogExport_Exception(ExportErrorLog.ExportType.Recode, ex);
				}
			}
			else
			{
				this.ExportFunctionStartBtn_Recode.IsEnabled = true;
			}
		}


		#region private void ExportFunctionStartBtn_M2TS_Click(object sender, RoutedEventArgs e)

		private void ExportFunctionStartBtn_M2TS_Click(object sender, RoutedEventArgs e)
		{
			this.ExportFunctionStartBtn_M2TS.IsEnabled = false;

			if (CheckForExportConflicts(ExportType.M2TS).Count == 0)
			{
				try
				{
					// Like the device export, plus the splitting list's size in bytes; "No split"
					// passes 0.
					DiskBurner.Instance.Start(new BackgroundTaskList(),
												new M2tsExportSettings(false, false, this.GetCompressSize(this.CB_m2ts_useCompress.IsChecked == true ? 0 : 4), AuthoringSmoothnessFactor.SmoothnessFactor, false, this.selectedExportType, this.GetSplitSize(this.CB_m2ts_splitting)));
				}
				catch (Exception ex)
				{
					ShowAndLogExport_Exception(ExportErrorLog.ExportType.SplitM2TS, ex);
				}
			}
			else
			{
				this.ExportFunctionStartBtn_M2TS.IsEnabled = true;
			}
		}

		#endregion

		#region private void ExportFunctionStartBtn_TS_Click(object sender, RoutedEventArgs e)

		private void ExportFunctionStartBtn_TS_Click(object sender, RoutedEventArgs e)
		{
			this.ExportFunctionStartBtn_TS.IsEnabled = false;

			if (CheckForExportConflicts(ExportType.Ts).Count == 0)
			{
				try
				{
					// Same as M2TS but reading the TS controls; selectedExportType is what tells
					// the two apart in the settings.
					DiskBurner.Instance.Start(new BackgroundTaskList(),
												new M2tsExportSettings(false, false, this.GetCompressSize(this.CB_ts_useCompress.IsChecked == true ? 0 : 4), AuthoringSmoothnessFactor.SmoothnessFactor, false, this.selectedExportType, this.GetSplitSize(this.CB_ts_splitting)));
				}
				catch (Exception ex)
				{
					ShowAndLogExport_Exception(ExportErrorLog.ExportType.SplitM2TS, ex);
				}
			}
			else
			{
				this.ExportFunctionStartBtn_TS.IsEnabled = true;
			}
		}

		#endregion

		#region private void ExportFunctionStartBtn_MPEGElement_Click(object sender, RoutedEventArgs e)

		private void ExportFunctionStartBtn_MPEGElement_Click(object sender, RoutedEventArgs e)
		{
			this.ExportFunctionStartBtn_MPEGElement.IsEnabled = false;

			if (CheckForExportConflicts(ExportType.MpegElement).Count == 0)
			{
				try
				{
					DiskBurner.Instance.Start(new BackgroundTaskList(),
												new M2tsExportSettings(false, false, this.GetCompressSize(this.CB_mpegelement_useCompress.IsChecked == true ? 0 : 4), AuthoringSmoothnessFactor.SmoothnessFactor, false, this.selectedExportType));
				}
				catch (Exception ex)
				{
					ShowAndLogExport_Exception(ExportErrorLog.ExportType.SplitM2TS, ex);
				}
			}
			else
			{
				this.ExportFunctionStartBtn_MPEGElement.IsEnabled = true;
			}
		}

		#endregion

		#region private void ExportFunctionStartBtn_MPEGPS_Click(object sender, RoutedEventArgs e)

		private void ExportFunctionStartBtn_MPEGPS_Click(object sender, RoutedEventArgs e)
		{
			this.ExportFunctionStartBtn_MPEGPS.IsEnabled = false;

			if (CheckForExportConflicts(ExportType.MpegPs).Count == 0)
			{
				try
				{
					// Here the radio button, not a compress box, chooses between size index 0 and
					// 4.
					DiskBurner.Instance.Start(new BackgroundTaskList(),
												new M2tsExportSettings(false, false, this.GetCompressSize(this.RB_mpegps_Mp2AndMp4.IsChecked == true ? 0 : 4), AuthoringSmoothnessFactor.SmoothnessFactor, false, this.selectedExportType));

				}
				catch (Exception ex)
				{
					ShowAndLogExport_Exception(ExportErrorLog.ExportType.SplitM2TS, ex);
				}
			}
			else
			{
				this.ExportFunctionStartBtn_MPEGPS.IsEnabled = true;
			}
		}

		#endregion

		#region public void ShowAndKillOtherProcess()

		/// <summary>
		/// Asks the user in a modal window owned by the main window and, on agreement, kills the
		/// first process found under that name. The process list is read again after the dialog
		/// closes, so a process that ended meanwhile is skipped; further processes of the same name
		/// keep running.
		/// </summary>
		public void ShowAndKillOtherProcess()
		{
			ProcessInteractiveWnd wnd = new ProcessInteractiveWnd(
											"TORBENIX-Studio " + Res.UcFinalize_mboxTitleKillAppDialog,
											Res.UcFinalize_mboxTextKillAppDialog,
											Res.UcFinalize_mboxBtnKillAppDialog);
			
			wnd.Owner = Session.Instance.MainWindow;
			wnd.ShowDialog();

			if (wnd.Result)
			{
				Process[] processes = Process.GetProcessesByName("dvdauthor");
				if (processes.Length > 0)
				{
					Process process = processes[0];
					process.Kill();
				}
			}
		}

		#endregion


		#region private void ExportFunctionStartBtn_Rewrite_Click(object sender, RoutedEventArgs e)

		/// <summary>
		/// Locks the rewrite controls, then starts according to the source radio: a folder source
		/// runs with an empty task list and one settings object; an ISO source runs a Burn task
		/// with two settings, the second with its first flag true.
		/// </summary>
		private void ExportFunctionStartBtn_Rewrite_Click(object sender, RoutedEventArgs e)
		{
			this.CB_rewrite_writer.IsEnabled = false;
			this.RB_rewrite_source_iso.IsEnabled = false;
			this.RB_rewrite_source_folder.IsEnabled = false;
			this.BTN_rewrite_selectSource.IsEnabled = false;
			this.TB_rewrite_sourcePath.IsEnabled = false;
			this.ExportFunctionStartBtn_Rewrite.IsEnabled = false;

			if (CheckForExportConflicts(ExportType.ReWrite).Count == 0)
			{
				if (this.RB_rewrite_source_folder.IsChecked == true)
				{
					// Without a writer in the list, the export reports that none is selected.
					DiskBurner.Instance.Start(new BackgroundTaskList(), new RewriteExportSettings(this.TB_rewrite_sourcePath.Text, _writer == null ? null : _writer.Letter, false, false, false));
				}
				else
				{
					// Action-Stack

					DiskBurner.Instance.Start(new BackgroundTaskList(new Burn()), new RewriteExportSettings(this.TB_rewrite_sourcePath.Text, _writer == null ? null : _writer.Letter, false, false, true),
					                          new RewriteExportSettings(this.TB_rewrite_sourcePath.Text, _writer == null ? null : _writer.Letter, true, false, true));
				}
			}
			else
			{
				// Conflicts found: every rewrite control is unlocked again and nothing starts.
				this.CB_rewrite_writer.IsEnabled = true;
				this.RB_rewrite_source_iso.IsEnabled = true;
				this.RB_rewrite_source_folder.IsEnabled = true;
				this.BTN_rewrite_selectSource.IsEnabled = true;
				this.TB_rewrite_sourcePath.IsEnabled = true;
				this.ExportFunctionStartBtn_Rewrite.IsEnabled = true;
			}
		}

		#endregion

		#region private void ExportFunctionStartBtn_RewriteClear_Click(object sender, RoutedEventArgs e)

		private void ExportFunctionStartBtn_RewriteClear_Click(object sender, RoutedEventArgs e)
		{
			this.CB_rewrite_writer.IsEnabled = false;
			this.RB_rewrite_source_iso.IsEnabled = false;
			this.RB_rewrite_source_folder.IsEnabled = false;
			this.BTN_rewrite_selectSource.IsEnabled = false;
			this.TB_rewrite_sourcePath.IsEnabled = false;
			this.ExportFunctionStartBtn_Rewrite.IsEnabled = false;
			this.ExportFunctionStartBtn_RewriteClear.IsEnabled = false;
			this.ExportFunctionStartBtn_RewriteClearTotal.IsEnabled = false;

			// Clearing skips the conflict check and starts at once, with the text box path and the
			// fourth flag set.
			DiskBurner.Instance.Start(new BackgroundTaskList(), new RewriteExportSettings(this.TB_rewrite_sourcePath.Text, _writer == null ? null : _writer.Letter, false, true, false));
		}

		#endregion

		private void ExportFunctionStartBtn_RewriteClearTotal_Click(object sender, RoutedEventArgs e)
		{
			this.CB_rewrite_writer.IsEnabled = false;
			this.RB_rewrite_source_iso.IsEnabled = false;
			this.RB_rewrite_source_folder.IsEnabled = false;
			this.BTN_rewrite_selectSource.IsEnabled = false;
			this.TB_rewrite_sourcePath.IsEnabled = false;
			this.ExportFunctionStartBtn_Rewrite.IsEnabled = false;
			this.ExportFunctionStartBtn_RewriteClear.IsEnabled = false;
			this.ExportFunctionStartBtn_RewriteClearTotal.IsEnabled = false;

			// A full clear passes the project file path instead of the text box and adds a
			// trailing true.
			DiskBurner.Instance.Start(new BackgroundTaskList(), new RewriteExportSettings(Session.Instance.CurrentProject.ProjectFilePath, _writer == null ? null : _writer.Letter, false, true, false, true));
		}



		#region private void BTN_rewrite_selectSource_Click(object sender, RoutedEventArgs e)

		/// <summary>
		/// Picks an ISO file; only a confirmed dialog changes the source path, so Cancel keeps the
		/// old text.
		/// </summary>
		private void BTN_rewrite_selectSource_Click(object sender, RoutedEventArgs e)
		{
			 OpenFileDialog dlg = new OpenFileDialog();
			
			 dlg.FileName = "ISO"; // Default file name
			 dlg.DefaultExt = ".iso"; // Default file extension
			 dlg.Filter = Strings.UcFinalize_dlgIsoFile;

			 if (dlg.ShowDialog() == true)
			 {
				 this.TB_rewrite_sourcePath.Text = dlg.FileName;
			 }
		}

		#endregion


		/// <summary>
		/// Prepares the shared quick export dialog in options mode, with its options item disabled
		/// and the disc types list refilled, then shows it modally.
		/// </summary>
		private void BTN_quickExport_Click(object sender, RoutedEventArgs e)
		{
			Session.Instance.MainWindow.QuickExport.SetDialogMode(TORBENIX.Gui._0BaseGuis._1TSDialogs.DlgMode.Options);
			Session.Instance.MainWindow.QuickExport.LBI_Options.IsEnabled = false;
			Session.Instance.MainWindow.QuickExport.CbDisc.ItemsSource = Authoring_write.Quick.cbTypes;
			Session.Instance.MainWindow.QuickExport.CbDisc.UpdateLayout();
			Session.Instance.MainWindow.QuickExport.ShowDialog();
		}

		private void CB_sddisk_write_Unchecked(object sender, RoutedEventArgs e)
		{
			UpdateBgStyleImage();
		}


		// SD-DVD - CompressCheckbox
		// if true then recode off
		// dont touch other
		// Size available only if "UseCompress" is checked
		#region private void CB_sddisk_useCompress_Checked(object sender, RoutedEventArgs e)

		private void CB_sddisk_useCompress_Checked(object sender, RoutedEventArgs e)
		{
			// Checking compress unchecks and locks recode and its size list, and unlocks the
			// compress size list.
			CB_sddisk_useRecode.IsChecked = false;

			CB_sddisk_useRecode.IsEnabled = false;
			CB_sddisk_sizeRecode.IsEnabled = false;
			CB_sddisk_sizeCompress.IsEnabled = true;
		}

		#endregion

		#region private void CB_sddisk_useCompress_Unchecked(object sender, RoutedEventArgs e)

		private void CB_sddisk_useCompress_Unchecked(object sender, RoutedEventArgs e)
		{
			// Unchecking compress only unlocks recode; recode stays unchecked until the user
			// checks it again.
			CB_sddisk_useRecode.IsEnabled = true;
			CB_sddisk_sizeRecode.IsEnabled = true;
			CB_sddisk_sizeCompress.IsEnabled = false;
		}

		#endregion

		#region private void CB_sddisk_write_Checked(object sender, RoutedEventArgs e)

		private void CB_sddisk_write_Checked(object sender, RoutedEventArgs e)
		{
			UpdateBgStyleImage();
		}

		/// <summary>
		/// While the HD write box is checked, the DVD write box is locked and the HD compress box
		/// is unlocked.
		/// </summary>
		private void CB_hddisk_write_Checked(object sender, RoutedEventArgs e)
		{
			this.CB_sddisk_write.IsEnabled = false;

			this.CB_hddisk_useCompress.IsEnabled = true;
		}

		private void CB_hddisk_write_Unchecked(object sender, RoutedEventArgs e)
		{
			// Unchecking HD write unlocks the DVD write box again; the HD compress box keeps its
			// state.
			this.CB_sddisk_write.IsEnabled = true;
		}

		#endregion

		// MPEG-Datei - List-Selected
		#region private void ExportList_SelectionChanged(object sender, SelectionChangedEventArgs e)

		private void ExportList_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			ListBox listBox = sender as ListBox;

			// Only the item at index 5 clears the hint text; other indexes leave it to the item
			// handlers.
			if (listBox.SelectedIndex == 5)
			{
				InfoChooseExport.Content = String.Empty;
			}
		}

		#endregion


		#region private void TestDialog_Click(object sender, RoutedEventArgs e)

		private void TestDialog_Click(object sender, RoutedEventArgs e)
		{
		}

		#endregion

		/// <summary>
		/// One finding of CheckForExportConflicts, with its severity and text.
		/// </summary>
		public struct ExportConflict
		{
			public ExportConflictTypes Type;

			public string Text;

			#region public ExportConflict(ExportConflictTypes type, string text)

			public ExportConflict(ExportConflictTypes type, string text)
			{
				this.Type = type;
				this.Text = text;
			}

			#endregion
		}

		public enum ExportConflictTypes
		{
			Information,
			Warning,
			Error
		}


		#region public List<ExportConflict> CheckForExportConflicts(ExportType export)

		/// <summary>
		/// Every start handler goes ahead only when this list is empty; otherwise it unlocks its
		/// own controls again.
		/// </summary>
		public List<ExportConflict> CheckForExportConflicts(ExportType export)
		{
			List<ExportConflict> ret = new List<ExportConflict>();

			switch (export)
			{
				default:
					break;
			}

			return ret;
		}

		#endregion


		/// <summary>
		/// Copies a quick export setting onto the DVD or HD panel. qep.Type must be the exact name
		/// of an ExportType member, or Enum.Parse throws; any other type changes nothing. The DVD
		/// case sets iso, cover, compress and recode but not write; the HD case also sets write.
		/// </summary>
		public void SetQuickExportPrefs(QuickExportSetting qep)
		{
			ExportType et = (ExportType)Enum.Parse(typeof(ExportType), qep.Type);

			switch (et)
			{
				case ExportType.SdDisk:
						this.CB_sddisk_iso.IsChecked = qep.CreateIso;
						this.CB_sddisk_useTrueCover.IsChecked = qep.UseTrueCover;
						this.CB_sddisk_useCompress.IsChecked = qep.UseCompressSd;

						// Recode is checked exactly when the setting carries a recode profile.
						this.CB_sddisk_useRecode.IsChecked = qep.RecodeProf != null;

						break;
				case ExportType.HdDisk:
						this.CB_hddisk_iso.IsChecked = qep.CreateIso;
						this.CB_hddisk_write.IsChecked = qep.WriteDisk;

						this.CB_hddisk_useTrueCover.IsChecked = qep.UseTrueCover;
						this.CB_hddisk_useCompress.IsChecked = qep.UseCompressHd;

						break;
				default:
					break;
			}
		}


		/// <summary>
		/// This holds the writer used by all rewrite, clear and full clear actions, and the one that
		/// the Blu-ray and DVD exports write to.
		/// </summary>
		private void CB_rewrite_writer_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			// The cast gives null when nothing is selected, and DiskUtil.Writer then becomes null
			// too.
			_writer = (WriterInterface.WriterBase)this.CB_rewrite_writer.SelectedItem;
			DiskUtil.Writer = _writer;
		}

		// TechnisatExport
		// Settings, Check and Save-Dialog
		#region private void ExportFunctionStartBtn_DeviceTechniportManExport_Click(object sender, RoutedEventArgs e)

		private void ExportFunctionStartBtn_DeviceTechniportManExport_Click(object sender, RoutedEventArgs e)
		{
			// Asks for a file name and target folder, then starts the same two-step device export
			// as the automatic start, into the folder the user confirmed.
			this.ExportFunctionStartBtn_DeviceTechniport.IsEnabled = false;

			if (CheckForExportConflicts(ExportType.DeviceTechniport).Count == 0)
			{
					SaveFileDialog dlg = new SaveFileDialog();

					
					
					// The dialog opens in the device's movie subfolder or at the drive root; for
					// the network target, InitialDirectory is left unset.
					if (RB_deviceTechniport_exportTypeLocal.IsChecked == true)
					{
						dlg.InitialDirectory = TORBENIX.TS.TechnisatDeviceManager.SaveFolderPath 
							+ this.CB_TechnisatDevice.SelectedItem + @"\MOVIE\TORBENIX-STUDIO";
					}
					else if (RB_deviceTechniport_exportTypeUsb.IsChecked == true)
					{
						dlg.InitialDirectory = this.CB_TechnisatUsbDrive.SelectedItem.ToString();
					}

					{
						// The suggested name is the export timestamp prefix followed by the fixed
						// text YourName.
						dlg.FileName = TORBENIX.Basics.Util.GenerateTechnisatExportTimestamp() + "YourName";
						dlg.DefaultExt = ".mpg";
						dlg.Filter = "MPEG-Transportstream (.MPG)|*.MPG";

					// Cancel unlocks the start button. A failure after OK is only reported, and
					// the timer unlocks the button once nothing is exporting.
					if (dlg.ShowDialog() == true) 
					{
						try
						{
							M2tsExportSettings m2tsSettings = new M2tsExportSettings(false, false, this.GetCompressSize(this.CB_deviceTechniport_useCompress.IsChecked == true ? 0 : 4), AuthoringSmoothnessFactor.SmoothnessFactor, false, this.selectedExportType);

							String rootPath = System.IO.Path.GetDirectoryName(dlg.FileName);
							String movieName = System.IO.Path.GetFileName(dlg.FileName);

							if (RB_deviceTechniport_exportTypeLocal.IsChecked == true)
							{

								// The suggested subfolder is recognised only by exact string
								// comparison, so any other folder, even a different spelling of
								// the same path, is used as chosen.
								string deviceFolder = TORBENIX.TS.TechnisatDeviceManager.SaveFolderPath
							+ this.CB_TechnisatDevice.SelectedItem + @"\";

								// If the user kept the suggested MOVIE\TORBENIX-STUDIO subfolder,
								// output goes to the device folder itself, which is where the
								// index file below is written.
								if (rootPath.Equals(deviceFolder + @"MOVIE\TORBENIX-STUDIO"))
								{
									rootPath = deviceFolder;
								}
							}

							// Content bleibt! es wird jedes mal überschrieben, Adresse aber von Technisat nicht übernommen!
							try 
							{
								// A write failure is only logged through Util.Debug, and the
								// export still starts.
								System.IO.File.WriteAllText(System.IO.Path.Combine(rootPath, "HOINDEX.TKD"), Strings.UcFinalize_Strings_TechnisatHoindex4x3);
							}
							catch 
							{
								Util.Debug("ERROR: Technisat Structure", "Could not write HOINDEX.TKD");
							}

							TechnisatM2tsExportSettings technisatSettings = new TechnisatM2tsExportSettings(false, false, rootPath, movieName,
								this.GetCompressSize(this.CB_deviceTechniport_useCompress.IsChecked == true ? 0 : 4), AuthoringSmoothnessFactor.SmoothnessFactor, false);

							// Both settings go into the task list itself, and nothing else is
							// passed to Start.
							DiskBurner.Instance.Start(new BackgroundTaskList(m2tsSettings, technisatSettings));
						}
						catch (Exception ex)
						{
							ShowAndLogExport_Exception(ExportErrorLog.ExportType.DeviceTechniport, ex);
						}
					}
					else
					{
						this.ExportFunctionStartBtn_DeviceTechniport.IsEnabled = true;
					}

			}
		}
			else
			{
				this.ExportFunctionStartBtn_DeviceTechniport.IsEnabled = true;
			}
		}

		#endregion

		// TechnisatExport - Device
		// SelectionButton Click -> Set TextBox Content
		#region private void BTN_TechniportChooseDevice_Click(object sender, RoutedEventArgs e)

		private void BTN_TechniportChooseDevice_Click(object sender, RoutedEventArgs e)
		{
			// The receiver in the network, whose address an export over the network goes to.
			TORBENIX.Gui._2Recordings.OpenDialogTechniport dlg = new TORBENIX.Gui._2Recordings.OpenDialogTechniport(TORBENIX.Gui._2Recordings.OpenDialogTechniport.START_MODE.IP_ONLY);
			// Owned by the main window, so it stays in front of it while modal.
			dlg.Owner = Session.Instance.MainWindow;

			if (dlg.ShowDialog() == true)
			{
				// After a confirmed choice, the label shows the receiver address as the settings
				// now hold it.
				this.LBL_TechniportDeviceIp.Content = TORBENIX.Conversion.Settings.TechnisatReceiverAddress;
			}
		}
		#endregion

		// Recode Button Start Preview
		#region private void PreviewCrop_Click(object sender, RoutedEventArgs e)

		private void PreviewCrop_Click(object sender, RoutedEventArgs e)
		{
			// Uses the selected profile, or one built from the page when the name is not stored;
			// never null, because use is true.
			TORBENIX.Function.RecodeProfileSetting rps = this.GetRecodeSettingsOrTemporaryProfile(true, (string)this.CB_recode_profile.SelectedValue);

			try
			{
				// PreviewFrameStart is treated as a percentage of the first recording's
				// duration. A value of 50 starts the preview halfway through. Only a missing file
				// is caught here.
				List<Handbrake.StaticPreview> previews = HandbrakeGui.GetPreviewFrames(TimeSpan.FromSeconds((rps.PreviewFrameStart / 100) * Session.Instance.CurrentProject.VideoTracks[0].Duration.ToTimeSpan().TotalSeconds), rps, Session.Instance.CurrentProject, new Handbrake.PreviewSettings(5));

				// Each preview frame becomes an image loaded from its file, with its position as
				// the tooltip; the window opens without blocking.
				RecodeResultsPreview preview = new RecodeResultsPreview(rps) { Owner = Session.Instance.MainWindow };
				foreach (Handbrake.StaticPreview frame in previews)
					preview.PNL_Results.Children.Add(new Image { Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(frame.File)), ToolTip = frame.Position.ToString() });
				preview.Show();
			}
			catch (System.IO.FileNotFoundException)
			{
				System.Windows.MessageBox.Show(Strings.UsingMediaFileNotFoundError, Strings.MboxMsgWarning, MessageBoxButton.OK, MessageBoxImage.Warning);					
			}
		}

		#endregion

		// Recode-Functionality
		// Get single (current) Recode-Setting
		#region private RecodeProfileSetting generateNewProfile(string name, bool justTempForExport)

		private RecodeProfileSetting generateNewProfile(string name, bool justTempForExport)
		{
			// Builds a profile purely from the controls' current values, with list indexes of -1
			// clamped to 0. The data-rate list must already be filled, because its index looks up
			// dataRateModes.
			RecodeProfileSetting rps = new RecodeProfileSetting();

			rps.ProfileName = name;
			rps.TempForExport = justTempForExport;
			rps.IsDeletable = true;
			// The codec list follows CODEC_TYPE order, so index 1 is cast to the second codec
			// type.
			rps.CodecType = (RecodeProfileSetting.CODEC_TYPE)Math.Max(0, this.CB_recode_codec.SelectedIndex);

			rps.CropTop = this.TB_recode_profileCropTop.Text.Number<int>();
			rps.CropBottom = this.TB_recode_profileCropBottom.Text.Number<int>();
			rps.CropLeft = this.TB_recode_profileCropLeft.Text.Number<int>();
			rps.CropRight = this.TB_recode_profileCropRight.Text.Number<int>();

			rps.UseAutoCrop = (bool)this.CB_recode_profileCropAuto.IsChecked;

			rps.ResolutionX = this.TB_recode_profileResolutionX.Text.Number<int>();
			rps.ResolutionY = this.TB_recode_profileResolutionY.Text.Number<int>();

			rps.KeepRatio = (bool)this.CB_recode_profileResolutionKeepAspectRatio.IsChecked;
			rps.KeepResolution = (bool)this.CB_recode_profileResolutionKeepResolution.IsChecked;

			// The data-rate mode and the quality are stored by their entries in the lists.
			rps.DataRateMode = dataRateModes[Math.Max(0, this.CB_recode_profileDataRate.SelectedIndex)];

			// Quality is stored as its index in qualities, with 0 being Best.
			rps.Quality = Math.Max(0, this.CB_recode_profileQuality.SelectedIndex);

			rps.DataRateManValue = this.TB_recode_profileDataRateMan.Text.Number<int>();

			rps.DontExceedOriginalDataRate = (bool)this.CB_recode_profileDataRateDontExceedOriginal.IsChecked;

			// Quality stands for a constant quality, a data rate for a variable one; a profile
			// that is loaded is compared with the same modes.
			rps.EncodingMode = ((bool)this.RB_codingModeQuality.IsChecked) ? RecodeProfileSetting.ENCODING_MODE.CQT : RecodeProfileSetting.ENCODING_MODE.VBR;

			// The cast truncates the slider value, so 3.7 becomes 3.
			rps.CalculationDepth = (int)this.SL_recode_profileCalculationDepth.Value;

			return rps;
		}

		#endregion

		// Profile-Management
		// Add new Profile
		#region private void BTN_recodeAddProfile_Click(object sender, RoutedEventArgs e)

		private void BTN_recodeAddProfile_Click(object sender, RoutedEventArgs e)
		{
			ProfileSettingsWnd wnd = new ProfileSettingsWnd();

			// The title comes from AddEditTitleHelper, given the built-in profile names.
			wnd.ShowProfileDialog(AddEditTitleHelper.GenerateAddTitle(titles));

			if (wnd.DialogResult == true)
			{
				// The new name is read from the dialog's first profile and looked up directly in
				// the dictionary, which throws if the key is absent; the stored profile is then
				// replaced by one built from the page.
				string name = wnd.Profiles[0].ProfileName;

				TORBENIX.Function.RecodeSettings rs = Session.Instance.Settings.RecodeSettingsDict[name];
				rs.SetProfiles(generateNewProfile(name, false));

				refreshRecodeList();
			}
		}

		#endregion

		// Profile-Management
		// Remove Profile
		#region private void BTN_recodeRemoveProfile_Click(object sender, RoutedEventArgs e)

		private void BTN_recodeRemoveProfile_Click(object sender, RoutedEventArgs e)
		{
			// The remove dialog runs for the selected name; only a confirmed result replaces that
			// entry's profile.
			string name = (String)this.CB_recode_profile.SelectedValue;

			RemoveProfileWnd wnd = new RemoveProfileWnd();

			wnd.RemoveProfile(name);
			if (wnd.DialogResult == true)
			{
				TORBENIX.Function.RecodeSettings rs = Session.Instance.Settings.RecodeSettingsDict[name];
				// The entry stays in the dictionary, and its profile is replaced with one titled
				// "deleted", which the next save drops.
				rs.SetProfiles(new RecodeProfileSetting { ProfileName = SettingsManagerRecode.Deleted });

				refreshRecodeList();
			}
		}

		#endregion


		#region private void CB_recode_profileFileFormat_SelectionChanged(object sender, SelectionChangedEventArgs e)

		private void CB_recode_profileFileFormat_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (this.CB_recode_profileFileFormat.SelectedValue != null)
			{
				// The type text turns orange for the HD disc format and green for any other; the
				// codec list is filled on the first format choice.
				if ((String)this.CB_recode_profileFileFormat.SelectedValue == ProductManager.BluRayFormateName)
				{
					this.TB_recode_profileType.Foreground = OwnColors.BdOrange;
				}
				else
				{
					this.TB_recode_profileType.Foreground = OwnColors.DvdGreen;
				}

				refreshRecodeCodecChooser();
			}
		}

		#endregion

		#region private void CB_recode_codec_SelectionChanged(object sender, SelectionChangedEventArgs e)

		private void CB_recode_codec_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (this.CB_recode_codec.SelectedValue != null)
			{
				// The calculation depth panel can appear only when the second codec is selected;
				// SetPNL_recode_profileCalculationDepth_Visibility also checks the user property.
				SetPNL_recode_profileCalculationDepth_Visibility((String)this.CB_recode_codec.SelectedValue == (String)this.CB_recode_codec.Items[1] ? Visibility.Visible : Visibility.Collapsed);
			}
		}

		#endregion

		#region private void CB_recode_profile_SelectionChanged(object sender, SelectionChangedEventArgs e)

		private void CB_recode_profile_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (this.CB_recode_profile.SelectedValue != null)
			{
				// Built-in profiles are shown but not loaded into the controls, and they cannot be
				// overwritten or removed.
				if (titles.Contains((String)this.CB_recode_profile.SelectedItem))
				{
					this.BTN_recodeSetProfile.IsEnabled = false;
					this.BTN_recodeRemoveProfile.IsEnabled = false;
				}
				else
				{
					this.BTN_recodeSetProfile.IsEnabled = true;
					// Remove stays unavailable while the list holds two entries or fewer.
					this.BTN_recodeRemoveProfile.IsEnabled = this.CB_recode_profile.Items.Count > 2;

					TORBENIX.Function.RecodeSettings rs = Session.Instance.Settings.RecodeSettingsDict[(String)this.CB_recode_profile.SelectedValue];
					TORBENIX.Function.RecodeProfileSetting rps = rs.Profiles[0];

					// The stored profile's values are copied into the controls one by one; each
					// assignment can raise that control's own change handler.
					this.CB_recode_codec.SelectedIndex = (int)rps.CodecType;

					this.TB_recode_profileCropTop.Text = rps.CropTop.ToString();
					this.TB_recode_profileCropBottom.Text = rps.CropBottom.ToString();
					this.TB_recode_profileCropLeft.Text = rps.CropLeft.ToString();
					this.TB_recode_profileCropRight.Text = rps.CropRight.ToString();

					this.CB_recode_profileCropAuto.IsChecked = rps.UseAutoCrop;

					this.TB_recode_profileResolutionX.Text = rps.ResolutionX.ToString();
					this.TB_recode_profileResolutionY.Text = rps.ResolutionY.ToString();

					this.CB_recode_profileResolutionKeepAspectRatio.IsChecked = rps.KeepRatio;
					this.CB_recode_profileResolutionKeepResolution.IsChecked = rps.KeepResolution;

					// The data-rate mode and the quality are stored by their entries in the lists.
					this.CB_recode_profileDataRate.SelectedIndex = Array.IndexOf(dataRateModes, rps.DataRateMode);

					// The stored quality is the list index itself, so it is assigned without a
					// lookup.
					this.CB_recode_profileQuality.SelectedIndex = rps.Quality; ;

					this.TB_recode_profileDataRateMan.Text = rps.DataRateManValue.ToString();

					this.CB_recode_profileDataRateDontExceedOriginal.IsChecked = rps.DontExceedOriginalDataRate;

					if (rps.EncodingMode != RecodeProfileSetting.ENCODING_MODE.CQT)
					{
						this.RB_codingModeDataRate.IsChecked = true;
					}
					else
					{
						this.RB_codingModeQuality.IsChecked = true;
					}

					this.SL_recode_profileCalculationDepth.Value = rps.CalculationDepth;

					// The manual box's visibility and the quality list are refreshed after all
					// values are set.
					refreshRecodeDatarateMode();
					refreshRecodeQualityChooser();

					// Every non-built-in selection writes the recode settings to file; the using
					// block disposes the save owner once the save returns.
					using (TORBENIX.GuiBasics.BackgroundSaveOwner wind = new TORBENIX.GuiBasics.BackgroundSaveOwner())
					{
						TORBENIX.Function.SettingsManagerRecode.SaveRecodeSettingsToFile(wind);
					}
				}
			}
		}

		#endregion

		#region private void SetPNL_recode_profileCalculationDepth_Visibility(Visibility v)

		/// <summary>
		/// set calculation depth to collapsed or visible depending on the user properties
		/// </summary>
		/// <param name="v">visibility (must be collapsed or visible)</param>
		private void SetPNL_recode_profileCalculationDepth_Visibility(Visibility v)
		{
			if (v == Visibility.Collapsed)
			{
				this.PNL_recode_profileCalculationDepth.Visibility = Visibility.Collapsed;
			}
			else
			{
				// Shown only when the user property is above 1, so at 1 or below the panel stays
				// hidden even for the second codec.
				this.PNL_recode_profileCalculationDepth.Visibility = Properties.Settings.Default.UserPropertyCalculationDepth > 1 ? Visibility.Visible : Visibility.Collapsed;
			}
		}

		#endregion


		#region private void CB_recode_profileDataRate_SelectionChanged(object sender, SelectionChangedEventArgs e)

		private void CB_recode_profileDataRate_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			refreshRecodeDatarateMode();
		}

		#endregion

		#region private void CB_recode_profileQuality_SelectionChanged(object sender, SelectionChangedEventArgs e)

		private void CB_recode_profileQuality_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			refreshRecodeQualityChooser();
		}

		#endregion

		#region private void initRecode()

		/// <summary>
		/// Chooses the format from the first recording's description text. A listed SD size selects
		/// format index 1, a listed HD size selects index 0, and either one locks the format list.
		/// The codec follows only when the list holds exactly two codecs; any other description
		/// changes nothing.
		/// </summary>
		private void initRecode()
		{
			if (Session.Instance.CurrentProject.VideoTracks.Count > 0)
			{
				string vidInfo = Session.Instance.CurrentProject.VideoTracks[0].Description ?? "";

				if (vidInfo.Contains("1008x576") || vidInfo.Contains("1024x576") ||
				    vidInfo.Contains("720x576") || vidInfo.Contains("720x480") || vidInfo.Contains("768x576") || vidInfo.Contains("352x240") || vidInfo.Contains("352x288") ||
				    vidInfo.Contains("640x480"))
				{
					this.CB_recode_profileFileFormat.SelectedIndex = 1;
					CB_recode_profileFileFormat.IsEnabled = false;

					if (this.CB_recode_codec.Items.Count == 2)
					{
						this.CB_recode_codec.SelectedIndex = 1;
					}
				}
				else if (vidInfo.Contains("1920x1080") || vidInfo.Contains("1440x1080") || vidInfo.Contains("1280x720"))
				{
					this.CB_recode_profileFileFormat.SelectedIndex = 0;
					CB_recode_profileFileFormat.IsEnabled = false;

					if (this.CB_recode_codec.Items.Count == 2)
					{
						this.CB_recode_codec.SelectedIndex = 0;
					}
				}
			}
		}

		#endregion

		#region recode choices

		// The built-in profiles, which the page does not change.
		private readonly List<string> titles = SettingsManagerRecode.BuiltIn.Select(p => p.ProfileName).ToList();

		// The data-rate modes in the order of their list, and the qualities, best first.
		private static readonly RecodeProfileSetting.DATARATE_MODE[] dataRateModes = (RecodeProfileSetting.DATARATE_MODE[])Enum.GetValues(typeof(RecodeProfileSetting.DATARATE_MODE));

		/// <summary>
		/// Best first; a profile's Quality is an index into this array.
		/// </summary>
		private static readonly string[] qualities = { "Best", "High", "Middle", "Low", "Lowest" };

		/// <summary>
		/// The main window's quick export dialog; CheckSDDVDAuthoringExportSize casts it back to
		/// QuickExport.
		/// </summary>
		private Window Quick
		{
			get { return Session.Instance.MainWindow.QuickExport; }
		}

		/// <summary>
		/// Fills the codecs (in the order of the profile's codec types) and the data rates.
		/// </summary>
		private void refreshRecodeCodecChooser()
		{
			// Fills both lists only once, while the codec list is still empty. The codec entries
			// follow CODEC_TYPE order, and the data-rate entries follow dataRateModes, with the
			// manual mode shown by its resource text, which refreshRecodeDatarateMode compares
			// against.
			if (this.CB_recode_codec.Items.Count == 0)
			{
				this.CB_recode_codec.ItemsSource = new[] { "MPEG-2", "H.264", "H.265" };
				this.CB_recode_profileDataRate.ItemsSource = dataRateModes.Select(m => m == RecodeProfileSetting.DATARATE_MODE.MANUAL ? Strings.UcProjects_ProfileSetting_DatarateMan : m.ToString()).ToList();
			}
		}

		private void refreshRecodeQualityChooser()
		{
			// Filled once; later calls leave the list as it is.
			if (this.CB_recode_profileQuality.Items.Count == 0)
				this.CB_recode_profileQuality.ItemsSource = qualities;
		}

		/// <summary>
		/// The profile of the name when it is to be used: the program's, else one made from the
		/// values on the page; null when it is not to be used.
		/// </summary>
		private RecodeProfileSetting GetRecodeSettingsOrTemporaryProfile(bool use, string name)
		{
			TORBENIX.Function.RecodeSettings rs;
			if (!use)
				return null;
			// A null name is looked up as an empty string; a name not in the dictionary gets a
			// temporary profile under that name, built from the page's current values.
			return Session.Instance.Settings.RecodeSettingsDict.TryGetValue(name ?? "", out rs) ? rs.Profiles[0] : generateNewProfile(name, true);
		}

		#endregion

		#region private void refreshRecodeQualityMode()

		private void refreshRecodeQualityMode()
		{
			// Quality mode shows the quality panel and hides the data-rate panel; data-rate mode
			// does the reverse.
			if (this.RB_codingModeQuality.IsChecked == true)
			{
				this.PNL_recode_profileQuality.Visibility = Visibility.Visible;
				this.PNL_recode_profileDataRate.Visibility = Visibility.Collapsed;
			}
			else
			{
				this.PNL_recode_profileQuality.Visibility = Visibility.Collapsed;
				this.PNL_recode_profileDataRate.Visibility = Visibility.Visible;
			}
		}

		#endregion

		#region private void refreshRecodeDatarateMode()

		private void refreshRecodeDatarateMode()
		{
			// Compares the combo's displayed text, so the manual entry is recognised by its
			// resource string. Otherwise the manual box is hidden but keeps its space in the
			// layout.
			if (this.CB_recode_profileDataRate.Text == Strings.UcProjects_ProfileSetting_DatarateMan)
			{
				this.TB_recode_profileDataRateMan.Visibility = Visibility.Visible;
			}
			else
			{
				this.TB_recode_profileDataRateMan.Visibility = Visibility.Hidden;
			}

			if (this.CB_recode_profileDataRate.Text == Strings.UcProjects_ProfileSetting_Q195) // Q195 not available in BD
			{
				this.CB_recode_profileQuality.SelectedIndex = 0;
			}
		}

		#endregion

		#region private void refreshRecodeFormatList()

		private void refreshRecodeFormatList()
		{
			// A first recording for TS output (HD) puts Blu-ray first, otherwise DVD comes first.
			// Index-based selections elsewhere depend on this order.
			List<String> typeList = new List<String>();

				if (Session.Instance.CurrentProject != null && Session.Instance.CurrentProject.VideoTracks.Count > 0)
				{
					if (Session.Instance.CurrentProject.VideoTracks[0].Currentformat == OutputFormat.TS)
					{
						typeList.Add(ProductManager.BluRayFormateName);
						typeList.Add(ProductManager.DvdFormateName);
					}
					else
					{
						typeList.Add(ProductManager.DvdFormateName);
						typeList.Add(ProductManager.BluRayFormateName);
					}
				}
				else
				{
					typeList.Add(ProductManager.DvdFormateName);
					typeList.Add(ProductManager.BluRayFormateName);
				}

			// Always two entries, the HD format and the DVD format, in the order chosen above.
			this.CB_recode_profileFileFormat.ItemsSource = typeList;
		}

		#endregion

		#region private void refreshRecodeList()

		/// <summary>
		/// Rebuilds the profile list from the dictionary's keys, in the dictionary's order, and
		/// tries to keep the current selection. Every key is added whatever its kind; the branches
		/// only decide whether a key may restore the selection.
		/// </summary>
		private void refreshRecodeList()
		{
			TORBENIX.Function.RecodeSettings rs;
			// The current profile's settings are read before ItemsSource is replaced, because
			// replacing it changes the selection.
			Session.Instance.Settings.RecodeSettingsDict.TryGetValue((String)this.CB_recode_profile.SelectedValue ?? "", out rs);

			bool titleFound = false;

			List<String> dictionary = new List<string>();

			foreach (String key in Session.Instance.Settings.RecodeSettingsDict.Keys)
			{
				if (titles.Contains(key))
				{
					dictionary.Add(key);
				}
				else if (String.Compare(key, Strings.UcProjects_ProfileSetting_NewItem) == 0)
				{
					dictionary.Add(key);
				}
				else
				{
					dictionary.Add(key);

					// Only a user profile whose stored name equals its key restores the selection.
					// After a removal the name is SettingsManagerRecode.Deleted, so it no longer
					// matches and the list falls back to index 0.
					if (rs != null && rs.Profiles[0].ProfileName == key)
					{
						titleFound = true;
					}
				}
			}

			this.CB_recode_profile.ItemsSource = dictionary;

			if (titleFound == true)
			{
				this.CB_recode_profile.SelectedItem = rs.Profiles[0].ProfileName;
			}
			else
			{
				this.CB_recode_profile.SelectedIndex = 0;
			}
		}

		#endregion


		private void BTN_recodeSetProfile_Click(object sender, RoutedEventArgs e)
		{
			String name = (String)this.CB_recode_profile.SelectedValue;

			// Overwrites the selected profile with the page's values under the same name, so
			// refreshRecodeList finds the name again and keeps it selected.
			TORBENIX.Function.RecodeSettings rs = Session.Instance.Settings.RecodeSettingsDict[name];
			rs.SetProfiles(generateNewProfile(name, false));

			refreshRecodeList();
		}

		#region private void CB_recode_profileCropAuto_Checked(object sender, RoutedEventArgs e)

		private void CB_recode_profileCropAuto_Checked(object sender, RoutedEventArgs e)
		{
			// The null check covers the handler running before the resolution box field is
			// assigned. Auto-crop locks the four resolution controls, and unchecking it unlocks
			// them.
			if (this.TB_recode_profileResolutionX != null)
			{
				this.TB_recode_profileResolutionX.IsEnabled = !((bool)this.CB_recode_profileCropAuto.IsChecked);
				this.TB_recode_profileResolutionY.IsEnabled = !((bool)this.CB_recode_profileCropAuto.IsChecked);
				this.CB_recode_profileResolutionKeepAspectRatio.IsEnabled = !((bool)this.CB_recode_profileCropAuto.IsChecked);
				this.CB_recode_profileResolutionKeepResolution.IsEnabled = !((bool)this.CB_recode_profileCropAuto.IsChecked);
			}
		}

		#endregion

		#region private void RB_codingModeQuality_Checked(object sender, RoutedEventArgs e)

		private void RB_codingModeQuality_Checked(object sender, RoutedEventArgs e)
		{
			// Both coding-mode radios share refreshRecodeQualityMode, which reads only the quality
			// radio.
			refreshRecodeQualityMode();
		}

		#endregion

		#region private void RB_codingModeDataRate_Checked(object sender, RoutedEventArgs e)

		private void RB_codingModeDataRate_Checked(object sender, RoutedEventArgs e)
		{
			refreshRecodeQualityMode();
		}

		#endregion

		#region private void CB_recode_profileCropAuto_Unchecked(object sender, RoutedEventArgs e)

		private void CB_recode_profileCropAuto_Unchecked(object sender, RoutedEventArgs e)
		{
			if (this.TB_recode_profileResolutionX != null)
			{
				this.TB_recode_profileResolutionX.IsEnabled = !((bool)this.CB_recode_profileCropAuto.IsChecked);
				this.TB_recode_profileResolutionY.IsEnabled = !((bool)this.CB_recode_profileCropAuto.IsChecked);
				this.CB_recode_profileResolutionKeepAspectRatio.IsEnabled = !((bool)this.CB_recode_profileCropAuto.IsChecked);
				this.CB_recode_profileResolutionKeepResolution.IsEnabled = !((bool)this.CB_recode_profileCropAuto.IsChecked);
			}
		}

		#endregion

		#region private void PNL_recode_profileSettings_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)

		private void PNL_recode_profileSettings_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
		{
			// Lazy set-up on first show, when a null format source means nothing has been filled
			// yet. The format list comes first and the profile list last, because selecting a
			// profile loads values into the lists filled before it.
			if (this.CB_recode_profileFileFormat.ItemsSource == null)
			{
				refreshRecodeFormatList();
				refreshRecodeCodecChooser();
				refreshRecodeDatarateMode();
				refreshRecodeQualityChooser();
				refreshRecodeList();
			}
		}

		#endregion

		#region private void ShowHideDemoHint()

		/// <summary>
		/// Shows the preview hints for demo version
		/// </summary>
		private void ShowHideDemoHint()
		{
			// The hint is shown in demo mode.
			bool demoVisible = ProductManager.Instance.License.IsDemoMode;
			
			this.PNL_recode_demo.Visibility = demoVisible ? Visibility.Visible : Visibility.Collapsed;
		}
		#endregion

		#region private void DatarateCalc_MouseDown(object sender, MouseButtonEventArgs e)

		/// <summary>
		/// Turns the gauge arrow toward the click on a 40-unit ellipse centred at (20, 20). Atan2
		/// measures from the right-hand direction, and adding 90 makes straight up 0°: a click at
		/// (20, 0) gives -90 + 90 = 0°, and one at (40, 20) gives 0 + 90 = 90°.
		/// </summary>
		private void DatarateCalc_MouseDown(object sender, MouseButtonEventArgs e)
		{
			Point mousePos = Mouse.GetPosition((System.Windows.Shapes.Ellipse)e.Source);
			double arrowAngle = Math.Atan2(mousePos.Y - 40 / 2, mousePos.X - 40 / 2) * 180 / Math.PI + 90;
			this.gaugeArrow.RenderTransform = new RotateTransform(arrowAngle);

			UpdateGauge();
		}

		#endregion

		#region private void BTN_recodeShowResultCalc_Click(object sender, RoutedEventArgs e)

		private void BTN_recodeShowResultCalc_Click(object sender, RoutedEventArgs e)
		{
			System.Windows.Window wnd = new System.Windows.Window();
			wnd.Title = Strings.UcFinalize_titleSizeCalculation;
			wnd.ResizeMode = ResizeMode.NoResize;
			wnd.Background = ResourceHelper.BaseWindowBackground;
			// The window is 11 cm wide, converted to logical pixels, and 400 high; it is centred
			// on the screen and kept off the taskbar.
			wnd.Width = TORBENIX.GuiBasics.LogicalPixel.FromCm(11);
			wnd.Height = 400;
			wnd.WindowStartupLocation = WindowStartupLocation.CenterScreen;
			wnd.ShowInTaskbar = false;

			// SelectedValue.ToString() needs a selected profile; the presentation gets the stored
			// or temporary profile.
			System.Windows.Controls.UserControl presentation = new TORBENIX.Authoring.Authoring_write.UI_Export_Presentation(this.GetRecodeSettingsOrTemporaryProfile(true, this.CB_recode_profile.SelectedValue.ToString()));
			presentation.Focusable = false;

			wnd.Content = presentation;
			wnd.ShowDialog();
		}

		#endregion

		#region private void SL_recode_profileCalculationDepth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)

		private void SL_recode_profileCalculationDepth_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
			UpdateGauge();
		}

		#endregion

		#region private void UpdateGauge()

		/// <summary>
		/// Rotates the gauge by the gap between the user property and the slider on a log scale:
		/// deviation = (log10(property) − log10(slider)) × 180 − 360. Property 100 and slider 10
		/// give (2 − 1) × 180 − 360 = −180°; equal values give −360°, a full turn. The null check
		/// covers calls made before the gauge field is assigned.
		/// </summary>
		private void UpdateGauge()
		{
			if (this.PNL_recode_profileGauge != null)
			{
				double deviation = Math.Log10(Properties.Settings.Default.UserPropertyCalculationDepth)/2 * 360-180 - Math.Log10(this.SL_recode_profileCalculationDepth.Value)/2 * 360-180;

				this.PNL_recode_profileGauge.RenderTransform = new RotateTransform(deviation);
				// The text shows the slider value rounded to a whole number.
				this.TB_recode_profileCalculationDepth.Text = Math.Round(this.SL_recode_profileCalculationDepth.Value).ToString("0");
			}
		}

		#endregion


		private void Hyperlink_RequestNavigate(object sender, RequestNavigateEventArgs e)
		{
			try
			{
				// Opens the link with the system's default handler; the Win32Exception raised when
				// none can open it becomes a message box.
				Process.Start(e.Uri.AbsoluteUri);
			}
			catch (System.ComponentModel.Win32Exception)
			{
				MessageBox.Show(Strings.ErrNoBrowser, Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

		private void LinkProdPage_MouseDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				Process.Start("http://www.videotool.example");
			}
			catch (System.ComponentModel.Win32Exception)
			{
				MessageBox.Show(Strings.ErrNoBrowser, Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

		/// <summary>
		/// Estimates the output size and warns when it is not smaller than DiskUtil's 4.7 GB DVD
		/// size. Each non-null option replaces the previous estimate, so compress overrides recode
		/// and burnOnDisk overrides both; with all three null the estimate is 0 and no warning
		/// appears.
		/// </summary>
		private void CheckSDDVDAuthoringExportSize(DiskExportOption compress, DiskExportOption recode, DiskExportOption burnOnDisk)
		{
			ulong sizeMax = DiskUtil.DVDSize.TotalSizeDvd4700;

			long calcSize = 0;

			if (recode != null)
			{
				// The Kbit/s value is turned back into bit/s by multiplying by 1000, and the
				// project duration is passed as milliseconds × 1000.
				calcSize = TORBENIX.CalculateBitrateToSize.GetSize((long)(recode.TotalBandwidthKbs * 1000), Session.Instance.CurrentProject.Duration.TotalMilliseconds * 1000);
			}

			if (compress != null)
			{
				calcSize = TORBENIX.CalculateBitrateToSize.GetSize((long)(compress.TotalBandwidthKbs * 1000), Session.Instance.CurrentProject.Duration.TotalMilliseconds * 1000);
			}

			if (burnOnDisk != null)
			{
				// When the menu scale index is 1, 0.6 Mbit/s is added to the chosen target rate;
				// otherwise 0.3 is added. A target of 5 gives 5.3 × 1,000,000 = 5,300,000 bit/s.
				// This branch reads the quick export dialog's menu page and its selected rate; without
				// the page the estimate stays as it is.
				if (((QuickExport)Quick).FromMenu != null && ((QuickExport)Quick).FromMenu.CB_MenuScale.SelectedIndex == 1)
				{
					calcSize = TORBENIX.CalculateBitrateToSize.GetSize((long)((((QuickExport)Quick).FromMenu.CB_onDiscDatarateTarget.SelectedItem.Number<Single>() + 0.6) * 1000000), Session.Instance.CurrentProject.Duration.TotalMilliseconds * 1000);
				}
				else if (((QuickExport)Quick).FromMenu != null)
				{
					calcSize = TORBENIX.CalculateBitrateToSize.GetSize((long)((((QuickExport)Quick).FromMenu.CB_onDiscDatarateTarget.SelectedItem.Number<Single>() + 0.3) * 1000000), Session.Instance.CurrentProject.Duration.TotalMilliseconds * 1000);
				}
			}

			if (true)
			{
				// An estimate equal to the maximum also counts as too big.
				if (!(calcSize < (long)sizeMax))
				{
					System.Windows.MessageBox.Show(Strings.UcFinalize_expSize, Strings.QuickExport_WARN, MessageBoxButton.OK, MessageBoxImage.Warning);
				}
			}
		}

		private void HelpLinkDevList_MouseDown(object sender, MouseButtonEventArgs e)
		{
			try
			{
				// Opens the German page for a German culture and the English page otherwise; a
				// missing browser handler becomes a message box.
				switch (InternationalHelper.GetTwoLetterCultureName())
				{
					case "de": // German
						Process.Start("http://wiki.videotool.example/index.php?title=FileTypes/Technisat/Geraeteliste");
						break;
					default: // English
						Process.Start("http://wiki.videotool.example/index.php?title=Filetypes/Technisat/deviceList");
						break;
				}
				
			}
			catch (System.ComponentModel.Win32Exception)
			{
				MessageBox.Show(Strings.ErrNoBrowser, Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);
			}
		}

		private void UseFfMpeg_Checked(object sender, RoutedEventArgs e)
		{	
		}

		private void UseFfMpeg_Unchecked(object sender, RoutedEventArgs e)
		{		
		}
	}
}
