/*
 * Keeps support requests as XML files, one per request, named by creation time, and runs a tabbed
 * wizard window that gathers customer, error and device data, builds an archive on a worker
 * thread, sends it and keeps the outcome as a saved request. NewRequest resets the shared
 * SupportRequestStore.NewSupReq and creates a fresh SupportHelper. Each page's Next button
 * validates its inputs and copies them into NewSupReq. Opening the collect page starts the
 * archive, and sending is allowed only once Collected is true. Saved requests are listed for
 * selection, can be deleted as solved or restarted as unsolved, and worker threads report back
 * through the Dispatcher.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using System.Xml.Serialization;
using Microsoft.Win32;
using TORBENIX.AppLogic._0Basics._4Various;
using TORBENIX.Basics;
using TORBENIX.Gui.Inputs;
using TORBENIX.Gui.SupportData;
using TORBENIX.GuiBasics;
using TORBENIX.Projects;

namespace TORBENIX.Gui._0BaseGuis {
	/// <summary>
	/// One saved request, read and written with XmlSerializer through the public properties below;
	/// the fields hold the values those properties expose.
	/// </summary>
	public class SupportRequest {
		#region fields
		DateTime _creationTime;
		string _creationVersion;
		string _lastTestedVersion;
		string _title;
		string _emailText;
		string _sampleFilename;
		string _mailAdress;
		string _zipFilename;
		#endregion fields
		#region properties
		/// <summary>
		/// A public read/write property without XmlIgnore, so XmlSerializer writes and reads it
		/// along with the marked elements.
		/// </summary>
		public string ListItemTitle { get; set; }
		#endregion properties
		#region construction
		/// <summary>
		/// XmlSerializer needs a public parameterless constructor to create the object in Load.
		/// </summary>
		public SupportRequest() { }
		public SupportRequest(DateTime creationTime, string creationVersion, string lastTestedVersion, string title, string emailText, string sampleFilename, string mailAdress) {
			_creationTime = creationTime;
			_creationVersion = creationVersion;
			_lastTestedVersion = lastTestedVersion;
			_title = title;
			_emailText = emailText;
			_sampleFilename = sampleFilename;
			_mailAdress = mailAdress;
		}
		#endregion construction
		#region serialization / deserialization
		[XmlElement]
		public DateTime CreationTime {
			get { return this._creationTime; }
			set { this._creationTime = value; }
		}
		[XmlElement]
		public string CreationVersion {
			get { return this._creationVersion; }
			set { this._creationVersion = value; }
		}
		[XmlElement]
		public string LastTestedVersion {
			get { return this._lastTestedVersion; }
			set { this._lastTestedVersion = value; }
		}
		[XmlElement]
		public string Title {
			get { return this._title; }
			set { this._title = value; }
		}
		[XmlElement]
		public string EmailText {
			get { return this._emailText; }
			set { this._emailText = value; }
		}
		[XmlElement]
		public string EmailAdress {
			get { return this._mailAdress; }
			set { this._mailAdress = value; }
		}
		[XmlElement]
		public string SampleFilename {
			get { return this._sampleFilename; }
			set { this._sampleFilename = value; }
		}
		[XmlElement]
		public string ZipFilename {
			get { return this._zipFilename; }
			set { this._zipFilename = value; }
		}

		/// <summary>
		/// Built from the creation time down to milliseconds, so two requests made within the same
		/// second still get different names. The zero-padded year-month-day-time format sorts as
		/// text in time order, which LoadAll relies on. The folder and the name are joined with no
		/// separator in between.
		/// </summary>
		[XmlIgnore]
		public string XmlFilename { get { return SupportHelper.SupportRequestsFolder + CreationTime.ToString("yyyy-MM-dd_HH-mm-ss-fff") + ".xml"; } }
		#endregion serialization / deserialization
		#region methods
		/// <summary>
		/// The StreamWriter overwrites a file that already exists, so saving to XmlFilename again
		/// replaces the earlier copy of the same request.
		/// </summary>
		public void Save(string xmlFilename) {
			XmlSerializer serializer = new XmlSerializer(typeof(SupportRequest));
			using (TextWriter writer = new StreamWriter(xmlFilename))
				serializer.Serialize(writer, this);
		}
		/// <summary>
		/// Deletes the saved request and its archive.
		/// </summary>
		public void RemoveRequest() {
			// File.Delete does not throw when the file is already gone, but it does throw on a
			// null path; that is why ZipFilename is checked first.
			File.Delete(XmlFilename);
			if (ZipFilename != null)
				File.Delete(ZipFilename);
		}
		#endregion methods
		#region static methods
		#region load support request
		public static SupportRequest Load(string xmlFilename) {
			// Any failure, whether a missing file, unreadable XML or a wrong root element, is
			// logged and turned into a null return instead of an exception.
			try {
				XmlSerializer serializer = new XmlSerializer(typeof(SupportRequest));
				using (TextReader reader = new StreamReader(xmlFilename)) {
					return (SupportRequest)serializer.Deserialize(reader);
				}
			} catch (Exception ex) {
				Logger.Instance.Error("Unable to load support request from " + xmlFilename + "\r\n" + ex);
			}
			return null;
		}
		/// <summary>
		/// The saved requests, oldest first; a file that does not load is left out.
		/// </summary>
		public static List<SupportRequest> LoadAll() {
			// A missing folder means no requests, not an error.
			if (!Directory.Exists(SupportHelper.SupportRequestsFolder))
				return new List<SupportRequest>();
			// Ordinal order of the file names equals creation order for names made by XmlFilename;
			// Select(Load) yields null for broken files, and the Where drops them.
			return Directory.GetFiles(SupportHelper.SupportRequestsFolder, "*.xml").OrderBy(f => f).Select(Load).Where(r => r != null).ToList();
		}
		#endregion load support request
		#endregion static methods
	}

	/// <summary>
	/// Interaction logic for SupportRequest.xaml
	/// </summary>
	public partial class SupportRequestWnd : Window {
		#region fields
		/// <summary>
		/// Set by DoInternetCheck when the transmit page is shown; it only changes the hint text
		/// there.
		/// </summary>
		bool _internetCheckSuccessful = false;
		/// <summary>
		/// Whether the archive for the current inputs is finished; it is reset whenever an input
		/// that goes into the archive changes.
		/// </summary>
		bool _collected = false;
		/// <summary>
		/// True while the collecting thread runs, so that refocusing the collect page does not
		/// start a second one.
		/// </summary>
		bool _collecting = false;
		#endregion fields
		#region properties
		SupportHelper SupportHelper { get; set; }
		#endregion properties
		#region construction
		public SupportRequestWnd() {
			// Set before InitializeComponent so the bindings in the XAML find their source when
			// they are created.
			DataContext = this;
			InitializeComponent();
			// Must follow InitializeComponent, because NewRequest writes to the named controls.
			NewRequest();
			// Offered sample sizes; index 0 selects 2. CollectInputPersonalData casts SelectedItem
			// to int, so a selection must always exist.
			CB_sampleSize.ItemsSource = new[] { 2, 10, 50, 100 };
			CB_sampleSize.SelectedIndex = 0;
			// Without earlier requests the wizard starts at once.
			if (!AddSupportRequests())
				TI_PersonalData.IsSelected = true;
		}
		#endregion construction
		#region set email title and text
		public void PrefillForSpeedProblemRequest() {
			// The reset comes first so the prefilled error source is not cleared again. Ticking
			// CB_addSystem raises its Checked handler if it was not already ticked, which
			// invalidates a collected archive.
			NewRequest();
			SetInput(TB_errorSource, "Geschwindigkeit");
			CB_addSystem.IsChecked = true;
			TI_PersonalData.IsSelected = true;
		}
		#endregion set email title and text
		#region util
		private void MarkErrorForControl(UIElement control, bool markForError) {
			// Sets the attached TextBoxEx error flag; the look of a marked box is defined by that
			// property, not here.
			control.SetValue(TextBoxEx.IsMarkedErrorProperty, markForError);
		}
		/// <summary>
		/// A text box without input shows its hint, its Tag, in grey; its input leaves the hint out.
		/// </summary>
		private static void ShowHint(TextBox box) {
			// Keeps real input. Empty text, blank text such as "  ", or the hint itself is
			// replaced by the grey hint.
			if (box.Text.Trim().Length > 0 && box.Text != (string)box.Tag)
				return;
			box.Text = (string)box.Tag;
			box.Foreground = Brushes.Gray;
		}
		private void HideHint(TextBox box) {
			// Clears only the hint text, so real input stays while the box is edited; focusing a
			// box also removes its error mark.
			if (box.Text == (string)box.Tag)
				box.Text = "";
			box.Foreground = ColorAppearance.DefaultBrush;
			MarkErrorForControl(box, false);
		}
		private static string Input(TextBox box) {
			// The hint counts as no input, so " Bob " yields "Bob" and a box showing its hint
			// yields "".
			return box.Text == (string)box.Tag ? "" : box.Text.Trim();
		}
		private static void SetInput(TextBox box, string text) {
			// Null becomes "". The default brush is set before ShowHint so that real text is not
			// left grey from an earlier hint.
			box.Text = text ?? "";
			box.Foreground = ColorAppearance.DefaultBrush;
			ShowHint(box);
		}
		/// <summary>
		/// The texts of the ticked boxes, comma separated.
		/// </summary>
		private static string CheckedTexts(params CheckBox[] boxes) {
			// IsChecked is a bool?, so comparing with true leaves out unticked and undetermined
			// boxes. Ticked boxes with contents "A" and "B" give "A, B"; none ticked gives "".
			return string.Join(", ", boxes.Where(b => b.IsChecked == true).Select(b => b.Content));
		}
		#endregion util
		#region gui events
		#region overview
		private void BTN_close_Click(object sender, RoutedEventArgs e) {
			if (OnCancelPage())
				Close();
		}
		private void LB_SupReq_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			// SelectedIndex is -1 when nothing is selected, for example after the list is
			// reloaded; the action buttons are then hidden and SR_TXT is shown instead.
			bool noItemIsSelected = LB_SupReq.SelectedIndex < 0;
			BTN_srPositive.Visibility = (noItemIsSelected) ? Visibility.Hidden : Visibility.Visible;
			BTN_srNegative.Visibility = (noItemIsSelected) ? Visibility.Hidden : Visibility.Visible;
			BTN_srZipFile.Visibility = (noItemIsSelected) ? Visibility.Hidden : Visibility.Visible;
			SR_TXT.Visibility = (noItemIsSelected) ? Visibility.Visible : Visibility.Hidden;
			// The "as" cast makes CurSupReq null when nothing is selected.
			SupportRequestStore.CurSupReq = LB_SupReq.SelectedItem as SupportRequest;
		}
		private void BTN_NewRequest_Click(object sender, RoutedEventArgs e) {
			NewRequest();
			TI_PersonalData.IsSelected = true;
		}
		/// <summary>
		/// Starts an empty request with the customer's name and e-mail address of the last one.
		/// </summary>
		void NewRequest() {
			// The device object is created here because CollectInputRequests below writes into
			// InfoDevice.
			SupportRequestStore.NewSupReq = new SupportInfo { InfoDevice = new SupportInfoDevice() };
			// A new helper per request; its Progress event is forwarded to the transmit progress
			// text.
			SupportHelper = new SupportHelper();
			SupportHelper.Progress += OnSupportHelper_Progress;
			Collected = false;
			// The customer's name and e-mail come from Configuration, which
			// CollectInputPersonalData updates; all other text boxes start empty and show their
			// hints.
			foreach (TextBox box in new[] { TB_street, TB_city, TB_errorDesc, TB_errorSource, TB_manufacturer, TB_deviceName, TB_firmware, TB_website })
				SetInput(box, "");
			SetInput(TB_name, Configuration.CustomerFirstName);
			SetInput(TB_mail, Configuration.CustomerEmail);
			CollectInputRequests();
			collectionDoneSign.Visibility = Visibility.Hidden;
			PNL_transmitting.Visibility = Visibility.Hidden;
			transmittingDoneSign.Visibility = Visibility.Hidden;
			BTN_Transmit.IsEnabled = true;
			// Collected is false at this point, so the size shown is 0.0.
			CalcSupReqSize();
		}
		#endregion overview
		#region Wizard Requested (shared)
		void DoInternetCheck() {
			// GetIsNetworkAvailable reports whether any network connection is up; it does not test
			// whether a given server can be reached.
			_internetCheckSuccessful = NetworkInterface.GetIsNetworkAvailable();
		}
		private bool AddSupportRequests() {
			List<SupportRequest> requests = SupportRequest.LoadAll();
			// Assigning a new list to ItemsSource refreshes the shown items and clears the
			// selection.
			LB_SupReq.ItemsSource = requests;
			return requests.Count > 0;
		}
		#endregion Wizard Requested (shared)
		#region WizardPersonalData
		private bool ValidateInputPersonalData() {
			bool nameGiven = Input(TB_name).Length > 0;
			MarkErrorForControl(TB_name, !nameGiven);
			// The name box is marked before the e-mail check runs, and the e-mail check is on the
			// left of &&, so both boxes get their error marks in a single pass.
			return CheckEmailAddress() && nameGiven;
		}
		protected bool CheckEmailAddress() {
			bool valid = SupportHelper.IsEmailAddress(Input(TB_mail));
			MarkErrorForControl(TB_mail, !valid);
			return valid;
		}
		private void CollectInputPersonalData() {
			SupportInfo info = SupportRequestStore.NewSupReq;
			info.CustomerName = Input(TB_name);
			info.CustomerAddress = Input(TB_street);
			info.CustomerCity = Input(TB_city);
			info.CustomerEmail = Input(TB_mail);
			info.SampleSize = (int)CB_sampleSize.SelectedItem;
			// The list is rebuilt on each call, so repeated calls do not add attachments twice.
			info.Attachments = new List<string>();
			if (CB_addProject.IsChecked == true) info.Attachments.Add(SupportHelper.ProjectFile);
			if (CB_addScreen.IsChecked == true) info.Attachments.Add(SupportHelper.Screenshot);
			if (CB_addSystem.IsChecked == true) info.Attachments.Add(SupportHelper.SystemInformation);
			if (CB_addDevice.IsChecked == true) info.Attachments.Add(SupportHelper.DeviceInformation);
			if (CB_addSample.IsChecked == true) info.Attachments.Add(SupportHelper.SampleFile);
			// Stored so that the next NewRequest prefills the name and e-mail address.
			Configuration.CustomerFirstName = info.CustomerName;
			Configuration.CustomerEmail = info.CustomerEmail;
		}
		private void BTN_PersonalDataNext_Click(object sender, RoutedEventArgs e) {
			if (ValidateInputPersonalData()) {
				CollectInputPersonalData();
				TI_errorDesc.IsSelected = true;
			}
		}
		private void CalcSupReqSize() {
			// Shows the archive size only when collection finished and the file still exists,
			// otherwise 0. For example, 3,145,728 bytes / 1,048,576 gives "3.0".
			long size = Collected && File.Exists(SupportHelper.SupportFilePath) ? new FileInfo(SupportHelper.SupportFilePath).Length : 0;
			SR_size.Text = string.Format("Größe: {0:0.0} MegaBytes", size / (1024.0 * 1024.0));
		}
		private void TB_name_GotFocus(object sender, RoutedEventArgs e) {
			HideHint(TB_name);
		}
		private void TB_name_LostFocus(object sender, RoutedEventArgs e) {
			ShowHint(TB_name);
		}
		private void TB_street_GotFocus(object sender, RoutedEventArgs e) {
			HideHint(TB_street);
		}
		private void TB_street_LostFocus(object sender, RoutedEventArgs e) {
			ShowHint(TB_street);
		}
		private void TB_city_GotFocus(object sender, RoutedEventArgs e) {
			HideHint(TB_city);
		}
		private void TB_city_LostFocus(object sender, RoutedEventArgs e) {
			ShowHint(TB_city);
		}
		private void TB_mail_GotFocus(object sender, RoutedEventArgs e) {
			HideHint(TB_mail);
		}
		private void TB_mail_LostFocus(object sender, RoutedEventArgs e) {
			ShowHint(TB_mail);
		}
		private void CB_addScreen_Checked(object sender, RoutedEventArgs e) {
			OnAttachmentsChanged();
		}
		private void CB_addScreen_Unchecked(object sender, RoutedEventArgs e) {
			OnAttachmentsChanged();
		}
		private void CB_addSystem_Checked(object sender, RoutedEventArgs e) {
			OnAttachmentsChanged();
		}
		private void CB_addSystem_Unchecked(object sender, RoutedEventArgs e) {
			OnAttachmentsChanged();
		}
		private void CB_addDevice_Checked(object sender, RoutedEventArgs e) {
			OnAttachmentsChanged();
		}
		private void CB_addDevice_Unchecked(object sender, RoutedEventArgs e) {
			OnAttachmentsChanged();
		}
		private void CB_addProject_Checked(object sender, RoutedEventArgs e) {
			OnAttachmentsChanged();
		}
		private void CB_addProject_Unchecked(object sender, RoutedEventArgs e) {
			OnAttachmentsChanged();
		}
		private void CB_addSample_Checked(object sender, RoutedEventArgs e) {
			OnAttachmentsChanged();
		}
		private void CB_addSample_Unchecked(object sender, RoutedEventArgs e) {
			OnAttachmentsChanged();
		}
		private void CB_sampleSize_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			OnAttachmentsChanged();
		}
		/// <summary>
		/// What is added changed: an archive collected before is collected again.
		/// </summary>
		private void OnAttachmentsChanged() {
			// The sample choice shows or hides the sample source controls; the size display drops
			// to 0 until the archive is collected again.
			Collected = false;
			Visibility sample = CB_addSample.IsChecked == true ? Visibility.Visible : Visibility.Hidden;
			BTN_SampleSrc.Visibility = sample;
			SR_sampleFile.Visibility = sample;
			CalcSupReqSize();
		}
		private void BTN_SampleSrc_Click(object sender, RoutedEventArgs e) {
			OpenFileDialog dialog = new OpenFileDialog();
			// ShowDialog returns a bool?; a cancelled dialog leaves the earlier sample path
			// unchanged.
			if (dialog.ShowDialog(this) == true) {
				SupportRequestStore.NewSupReq.SampleFileSourcePath = dialog.FileName;
				SR_sampleFile.Text = dialog.FileName;
				OnAttachmentsChanged();
			}
		}
		#endregion WizardPersonalData
		#region WizardErrorDesc
		private bool ValidateInputErrorDesc() {
			return CheckLazyDescription();
		}
		private bool CheckLazyDescription() {
			// The error mark is set when the description is judged lazy, and the page is allowed
			// only when it is not.
			bool lazy = SupportHelper.IsLazyDescription(Input(TB_errorDesc));
			MarkErrorForControl(TB_errorDesc, lazy);
			return !lazy;
		}
		private void CollectInputErrorDesc() {
			SupportRequestStore.NewSupReq.ErrorDescription = Input(TB_errorDesc);
			SupportRequestStore.NewSupReq.ErrorSource = Input(TB_errorSource);
		}
		private void BTN_ErrorDescPrev_Click(object sender, RoutedEventArgs e) {
			TI_PersonalData.IsSelected = true;
		}
		private void BTN_ErrorDescNext_Click(object sender, RoutedEventArgs e) {
			if (ValidateInputErrorDesc()) {
				CollectInputErrorDesc();
				TI_device.IsSelected = true;
			}
		}
		private void TB_errorDesc_GotFocus(object sender, RoutedEventArgs e) {
			HideHint(TB_errorDesc);
		}
		private void TB_errorDesc_LostFocus(object sender, RoutedEventArgs e) {
			ShowHint(TB_errorDesc);
		}
		private void TB_errorSource_GotFocus(object sender, RoutedEventArgs e) {
			HideHint(TB_errorSource);
		}
		private void TB_errorSource_LostFocus(object sender, RoutedEventArgs e) {
			ShowHint(TB_errorSource);
		}
		#endregion WizardErrorDesc
		#region WizardDeviceInfo
		/// <summary>
		/// This page never blocks Next.
		/// </summary>
		private bool ValidateInputDevice() {
			// The device's data are optional.
			return true;
		}
		private void CollectInputDevice() {
			SupportInfoDevice device = SupportRequestStore.NewSupReq.InfoDevice;
			device.Manufacturer = Input(TB_manufacturer);
			device.DeviceName = Input(TB_deviceName);
			device.Firmware = Input(TB_firmware);
			device.Website = Input(TB_website);
		}
		private void BTN_DevicePrev_Click(object sender, RoutedEventArgs e) {
			TI_errorDesc.IsSelected = true;
		}
		private void BTN_DeviceNext_Click(object sender, RoutedEventArgs e) {
			if (ValidateInputDevice()) {
				CollectInputDevice();
				// The archive is collected anew with what was entered.
				Collected = false;
				TI_collect.IsSelected = true;
			}
		}
		private void TB_manufacturer_GotFocus(object sender, RoutedEventArgs e) {
			HideHint(TB_manufacturer);
		}
		private void TB_manufacturer_LostFocus(object sender, RoutedEventArgs e) {
			ShowHint(TB_manufacturer);
		}
		private void TB_deviceName_GotFocus(object sender, RoutedEventArgs e) {
			HideHint(TB_deviceName);
		}
		private void TB_deviceName_LostFocus(object sender, RoutedEventArgs e) {
			ShowHint(TB_deviceName);
		}
		private void TB_firmware_GotFocus(object sender, RoutedEventArgs e) {
			HideHint(TB_firmware);
		}
		private void TB_firmware_LostFocus(object sender, RoutedEventArgs e) {
			ShowHint(TB_firmware);
		}
		private void TB_website_GotFocus(object sender, RoutedEventArgs e) {
			HideHint(TB_website);
		}
		private void TB_website_LostFocus(object sender, RoutedEventArgs e) {
			ShowHint(TB_website);
		}
		#endregion WizardDeviceInfo
		#region CollectInput
		private bool ValidateInputCollect() {
			return Collected;
		}
		/// <summary>
		/// Collects what the pages hold now, whichever way they were reached; a page whose input
		/// is refused is shown instead.
		/// </summary>
		public void CollectInputCollect() {
			// The pages are checked in wizard order, and the first page that fails is shown. The
			// device page has no checks.
			if (!ValidateInputPersonalData()) {
				TI_PersonalData.IsSelected = true;
				return;
			}
			if (!ValidateInputErrorDesc()) {
				TI_errorDesc.IsSelected = true;
				return;
			}
			CollectInputPersonalData();
			CollectInputErrorDesc();
			CollectInputDevice();
			// Set before the thread starts, so a focus event in between cannot start collecting
			// twice.
			_collecting = true;
			collectionDoneSign.Visibility = Visibility.Hidden;
			// A background thread does not keep the process alive if the window and application
			// close while collecting.
			new Thread(CollectInputCollectInThread) { IsBackground = true }.Start();
		}
		public delegate void CollectInputCollectDelegateDone(bool done);
		public void CollectInputCollectInThreadResult(bool done) {
			// Done is false when collecting failed, which keeps the Next and Transmit checks
			// closed.
			Collected = done;
			TI_collect.Background = System.Windows.Media.Brushes.LightBlue;
			_collecting = false;
			collectionDoneSign.Visibility = done ? Visibility.Visible : Visibility.Hidden;
			CalcSupReqSize();
		}

		public delegate void CollectInputCollectDelegateInterim(int progress, int max);
		public void CollectInputCollectInThreadInterim(int progress, int max) {
			// Shows "Fortschritt 3/10" for progress 3 of 10.
			Collected = false;
			TB_transmitPercent.Text = "Fortschritt " + progress.ToString() + "/" + max.ToString();
		}
		void CollectInputCollectInThread() {
			// Runs on the worker thread. WPF controls may only be touched by their own thread, so
			// each progress report and the final result are queued to the Dispatcher with
			// BeginInvoke.
			bool done = SupportHelper.Collect(ProjectManager.Current, (progress, max) =>
				Dispatcher.BeginInvoke(new CollectInputCollectDelegateInterim(CollectInputCollectInThreadInterim), progress, max));
			Dispatcher.BeginInvoke(new CollectInputCollectDelegateDone(CollectInputCollectInThreadResult), done);
		}
		public bool Collected {
			get { return _collected; }
			set { _collected = value; }
		}
		#endregion CollectInput
		#region CollectPage
		private void BTN_CollectPrev_Click(object sender, RoutedEventArgs e) {
			TI_device.IsSelected = true;
		}
		private void BTN_CollectNext_Click(object sender, RoutedEventArgs e) {
			if (ValidateInputCollect())
				TI_transmit.IsSelected = true;
		}
		private void TI_collect_GotFocus(object sender, RoutedEventArgs e) {
			// Entering the collect page starts collecting unless an archive is already done or is
			// being built.
			if (!Collected && !_collecting)
				CollectInputCollect();
		}
		#endregion CollectPage
		#region Transmit Page
		private bool ValidateInputTransmit() {
			return Collected;
		}
		private void CollectInputTransmit() {
			SupportRequestStore.NewSupReq.VerifiedByCustomer = true;
		}
		private void BTN_TransmitPrev_Click(object sender, RoutedEventArgs e) {
			TI_collect.IsSelected = true;
		}
		private void TI_transmit_GotFocus(object sender, RoutedEventArgs e) {
			DoInternetCheck();
			// The file name is shown in either case; without a network, a note says it will be
			// sent at the next start.
			TXT_SR_ZIP_Name.Text = Path.GetFileName(SupportHelper.SupportFilePath)
				+ (_internetCheckSuccessful ? "" : " (keine Verbindung: wird beim nächsten Start gesendet)");
		}
		private void BTN_Transmit_Click(object sender, RoutedEventArgs e) {
			if (!ValidateInputTransmit()) {
				TI_collect.IsSelected = true;
				return;
			}
			CollectInputTransmit();
			// Disabled so a second send thread cannot be started; NewRequest enables it again.
			BTN_Transmit.IsEnabled = false;
			PNL_transmitting.Visibility = Visibility.Visible;
			// Sending runs in a background thread, and its result comes back through
			// TransmitInThreadResult on the UI thread.
			new Thread(TransmitInThread) { IsBackground = true }.Start();
		}

		public bool OnCancelPage() {
			// A sending still running is aborted, and the request is not queued.
			SupportHelper.IsCancelled = true;
			return true;
		}
		#endregion Transmit Page
		#region sendMail
		public delegate void TransmitDelegateDone(bool done);

		public delegate void TransmitDelegateInterim(int progress);
		public void TransmitInThreadInterim(int progress) {
			// The send progress is shown out of 8 steps, for example "3/8".
			TB_transmitPercent.Text = progress.ToString() + "/8";
		}
		void TransmitInThread() {
			bool done = SupportHelper.Transmit();
			Dispatcher.BeginInvoke(new TransmitDelegateDone(TransmitInThreadResult), done);
		}

		private void OnSupportHelper_Progress(object sender, int progress) {
			// The helper may raise Progress on the send thread, so the update is passed to the UI
			// thread.
			Dispatcher.BeginInvoke(new TransmitDelegateInterim(TransmitInThreadInterim), progress);
		}

		/// <summary>
		/// A request that was not sent is queued for the next start; a cancelled one is dropped.
		/// </summary>
		public void TransmitInThreadResult(bool done) {
			if (SupportHelper.IsCancelled)
				return;
			TB_transmitPercent.Text = done ? "Gesendet." : "Nicht gesendet: wird beim nächsten Start gesendet.";
			transmittingDoneSign.Visibility = Visibility.Visible;
			// Reached whether or not the send succeeded, so an unsent request is saved too.
			SendMessageAndSaveRequest();
		}

		private void SendMessageAndSaveRequest() {
			// Saved with the running version, and the list is then reloaded so the new request
			// appears.
			SupportRequestStore.CurSupReq = SupportHelper.SaveRequest(Session.Instance.Version());
			AddSupportRequests();
		}
		#endregion sendMail
		void CloseWindow() {
			Close();
		}
		private void CB_Request_Checked(object sender, RoutedEventArgs e) {
			// Ticking or unticking any cause or device box rebuilds both texts from every box.
			CollectInputRequests();
		}

		private void CB_Request_Unchecked(object sender, RoutedEventArgs e) {
			CollectInputRequests();
		}
		/// <summary>
		/// The ticked causes of the error and kinds of device.
		/// </summary>
		private void CollectInputRequests() {
			SupportRequestStore.NewSupReq.ErrorCause = CheckedTexts(SupReqWndClsNoOpen, SupReqWndClsTotalRec, SupReqWndClsCurPos, SupReqWndClsNoErr, SupReqWndClsOther,
				SupReqWndClsAbort, SupReqWndClsCrash, SupReqWndClsPlay, SupReqWndClsExt, SupReqWndClsTopic);
			SupportRequestStore.NewSupReq.InfoDevice.AdditionalDeviceInfo = CheckedTexts(SupReqWndDevUsb, SupReqWndDevLan, SupReqWndDevSata, SupReqWndDevPayTV, SupReqWndDevDecrypt, SupReqWndDevPlay);
		}
		/// <summary>
		/// Solved: the request is removed.
		/// </summary>
		private void BTN_srPositive_Click(object sender, RoutedEventArgs e) {
			// The list is reloaded afterwards, which clears the selection and hides the buttons
			// again.
			SupportRequestStore.CurSupReq.RemoveRequest();
			AddSupportRequests();
		}

		/// <summary>
		/// Not solved: the request notes the version tested, and a new one starts from its text.
		/// </summary>
		private void BTN_srNegative_Click(object sender, RoutedEventArgs e) {
			SupportRequest request = SupportRequestStore.CurSupReq;
			request.LastTestedVersion = Session.Instance.Version();
			// XmlFilename comes from the unchanged CreationTime, so this overwrites the request's
			// own file.
			request.Save(request.XmlFilename);
			// The reset comes before the prefill, so the old request's text survives as the new
			// error description.
			NewRequest();
			SetInput(TB_errorDesc, request.EmailText);
			TI_PersonalData.IsSelected = true;
		}

		private void BTN_srZipFile_Click(object sender, RoutedEventArgs e) {
			string zip = SupportRequestStore.CurSupReq.ZipFilename;
			if (File.Exists(zip))
				System.Diagnostics.Process.Start("explorer.exe", "/select,\"" + zip + "\"");
			else
				MessageBox.Show("Das Archiv " + zip + " ist nicht mehr vorhanden.");
		}
		#endregion gui events
	}
}
