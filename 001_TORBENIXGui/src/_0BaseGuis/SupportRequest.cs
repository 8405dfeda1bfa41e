using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Serialization;
using TORBENIX._0BaseGuis;
using TORBENIX.Database;
using TORBENIX.Gui.Inputs;
using TORBENIX.Widgets;
using GuiBasics;

namespace TORBENIX.Gui._0BaseGuis {
	/// <summary>
	/// Plain data holder for one support request, persisted with XmlSerializer. The public
	/// parameterless constructor must stay, because XmlSerializer needs it to create instances
	/// during Load.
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
		/// Shown as the entry text in the overview list box through DisplayMemberPath. It is not
		/// set by either constructor, so it is null until a caller assigns it.
		/// </summary>
		public string ListItemTitle { get; set; }
		#endregion properties
		#region construction
		public SupportRequest() { }
		/// <summary>
		/// ZipFilename is not among the parameters and stays null until it is set through its
		/// property.
		/// </summary>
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
		/// <summary>
		/// The element name follows the property name, so renaming this property or any serialized
		/// property breaks loading of request files already on disk.
		/// </summary>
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
		/// Kept out of the XML because it is computed from CreationTime on every read; it has no
		/// setter to restore it from.
		/// </summary>
		[XmlIgnore]
		public string XmlFilename { get { return SupportHelper.SupportRequestsFolder + CreationTime.ToString("yyyy-MM-dd_HH-mm-ss-fff") + ".xml"; } }
		#endregion serialization / deserialization
		#region methods
		/// <summary>
		/// Overwrites any existing file at xmlFilename. Every public read/write property is written
		/// as an element, so ListItemTitle is written too even though it has no XmlElement
		/// attribute.
		/// </summary>
		public void Save(string xmlFilename) {
			XmlSerializer serializer = new XmlSerializer(typeof(SupportRequest));
			using (TextWriter writer = new StreamWriter(xmlFilename))
				serializer.Serialize(writer, this);
		}
		public void RemoveRequest() {
			System.Windows.MessageBox.Show("todo SupportRequest.RemoveRequest()");
		}
		#endregion methods
		#region static methods
		#region load support request
		/// <summary>
		/// Returns null instead of throwing when the file is missing, unreadable or not a valid
		/// SupportRequest document, so callers must check for null. The failure is logged with the
		/// file name and the exception text.
		/// </summary>
		public static SupportRequest Load(string xmlFilename) {
			try {
				XmlSerializer serializer = new XmlSerializer(typeof(SupportRequest));
				using (TextReader reader = new StreamReader(xmlFilename)) {
					return (SupportRequest)serializer.Deserialize(reader);
				}
			} catch (Exception ex) {
				// The second argument is passed as false to Logger.Error.
				Logger.Error(ex, false, "Unable to load support request from " + xmlFilename + "\r\n" + ex);
			}
			return null;
		}
		#endregion load support request
		#endregion static methods
	}

	/// <summary>
	/// Interaction logic for SupportRequest.xaml
	/// </summary>
	public partial class SupportRequestWnd : Window {
		#region fields
		bool _internetCheckSuccessful = false;
		bool _collected = false;
		#endregion fields
		#region properties
		SupportHelper SupportHelper { get; set; }
		#endregion properties
		#region construction
		public SupportRequestWnd() {
			// DataContext is set before InitializeComponent so bindings declared in the XAML
			// resolve against this window as soon as they are created.
			DataContext = this;
			InitializeComponent();
		}
		#endregion construction
		#region set email title and text
		public void PrefillForSpeedProblemRequest() {
			System.Windows.MessageBox.Show("todo PrefillForSpeedProblemRequest");
		}
		#endregion set email title and text
		#region util
		private void MarkErrorForControl(UIElement control, bool markForError) {
			// Works on any UIElement, because the attached IsMarkedErrorProperty of TextBoxEx is
			// set on the passed control rather than through a TextBox-specific member.
			control.SetValue(TextBoxEx.IsMarkedErrorProperty, markForError);
		}
		#endregion util
		#region gui events
		#region overview
		private void BTN_close_Click(object sender, RoutedEventArgs e) {
			Close();
		}
		/// <summary>
		/// SelectedIndex is -1 when nothing is selected, including after the list is emptied.
		/// Without a selection the three action buttons are hidden and the placeholder text is
		/// shown; with one, it is the other way round. This matches the initial XAML state, where
		/// the buttons start Hidden.
		/// </summary>
		private void LB_SupReq_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			bool noItemIsSelected = LB_SupReq.SelectedIndex < 0;
			BTN_srPositive.Visibility = (noItemIsSelected) ? Visibility.Hidden : Visibility.Visible;
			BTN_srNegative.Visibility = (noItemIsSelected) ? Visibility.Hidden : Visibility.Visible;
			BTN_srZipFile.Visibility = (noItemIsSelected) ? Visibility.Hidden : Visibility.Visible;
			// Hidden rather than Collapsed keeps the layout stable. The placeholder has
			// IsHitTestVisible set to false in the XAML, so it never blocks clicks on the list box
			// underneath.
			SR_TXT.Visibility = (noItemIsSelected) ? Visibility.Visible : Visibility.Hidden;
		}
		private void BTN_NewRequest_Click(object sender, RoutedEventArgs e) {
		}
		#endregion overview
		#region Wizard Requested (shared)
		void DoInternetCheck() {
			System.Windows.MessageBox.Show("todo DoInternetCheck");
		}
		private bool AddSupportRequests() {
			System.Windows.MessageBox.Show("todo AddSupportRequests");
			return true;
		}
		#endregion Wizard Requested (shared)
		#region WizardPersonalData
		private bool ValidateInputPersonalData() {
			System.Windows.MessageBox.Show("todo ValidateInputPersonalData");
			return true;
		}
		protected bool CheckEmailAddress() {
			System.Windows.MessageBox.Show("todo CheckEmailAddress");
			return true;
		}
		private void CollectInputPersonalData() {
			System.Windows.MessageBox.Show("CollectInputPersonalData");
		}
		private void BTN_PersonalDataNext_Click(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("to do  BTN_PersonalDataNext_Click(object sender, RoutedEventArgs e)");
		}
		private void CalcSupReqSize() {
			System.Windows.MessageBox.Show("todo  CalcSupReqSize()");
		}
		private void TB_name_GotFocus(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo  TB_name_GotFocus()");
		}
		private void TB_name_LostFocus(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo  TB_name_LostFocus()");
		}
		private void TB_street_GotFocus(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo TB_street_GotFocus(object sender, RoutedEventArgs e)");
		}
		private void TB_street_LostFocus(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo TB_street_LostFocus");
		}
		private void TB_city_GotFocus(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo TB_city_GotFocus");
		}
		private void TB_city_LostFocus(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo TB_city_LostFocus");
		}
		private void TB_mail_GotFocus(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo TB_mail_GotFocus");
		}
		private void TB_mail_LostFocus(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo TB_mail_LostFocus");
		}
		private void CB_addScreen_Checked(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo CB_addScreen_Checked");
		}
		private void CB_addScreen_Unchecked(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo CB_addScreen_Unchecked");
		}
		private void CB_addSystem_Checked(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo CB_addSystem_Checked");
		}
		private void CB_addSystem_Unchecked(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo CB_addSystem_Unchecked");
		}
		private void CB_addDevice_Checked(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo CB_addDevice_Checked");
		}
		private void CB_addDevice_Unchecked(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo CB_addDevice_Unchecked");
		}
		private void CB_addProject_Checked(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo CB_addProject_Checked");
		}
		private void CB_addProject_Unchecked(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo CB_addProject_Unchecked");
		}
		private void CB_addSample_Checked(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo CB_addSample_Checked");
		}
		private void CB_addSample_Unchecked(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo CB_addSample_Unchecked");
		}
		private void CB_sampleSize_SelectionChanged(object sender, SelectionChangedEventArgs e) {
			System.Windows.MessageBox.Show("todo CB_sampleSize_SelectionChanged");
		}
		private void BTN_SampleSrc_Click(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo BTN_SampleSrc_Click");
		}
		#endregion WizardPersonalData
		#region WizardErrorDesc
		private bool ValidateInputErrorDesc() {
			System.Windows.MessageBox.Show("todo ValidateInputErrorDesc");
			return true;
		}
		private bool CheckLazyDescription() {
			System.Windows.MessageBox.Show("todo CheckLazyDescription");
			return true;
		}
		private void CollectInputErrorDesc() {
			System.Windows.MessageBox.Show("todo CollectInputErrorDesc");
		}
		private void BTN_ErrorDescPrev_Click(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo BTN_ErrorDescPrev_Click");
		}
		private void BTN_ErrorDescNext_Click(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo BTN_ErrorDescNext_Click");
		}
		private void TB_errorDesc_GotFocus(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo TB_errorDesc_GotFocus");
		}
		private void TB_errorDesc_LostFocus(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo TB_errorDesc_LostFocus");
		}
		private void TB_errorSource_GotFocus(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo TB_errorSource_GotFocus");
		}
		private void TB_errorSource_LostFocus(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo TB_errorSource_LostFocus");
		}
		#endregion WizardErrorDesc
		#region WizardDeviceInfo
		private bool ValidateInputDevice() {
			System.Windows.MessageBox.Show("todo ValidateInputDevice");
			return true;
		}
		private void CollectInputDevice() {
			System.Windows.MessageBox.Show("todo CollectInputDevice");
		}
		private void BTN_DevicePrev_Click(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo BTN_DevicePrev_Click");
		}
		private void BTN_DeviceNext_Click(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo BTN_DeviceNext_Click");
		}
		private void TB_manufacturer_GotFocus(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo TB_manufacturer_GotFocus");
		}
		private void TB_manufacturer_LostFocus(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo TB_manufacturer_LostFocus");
		}
		private void TB_deviceName_GotFocus(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo TB_deviceName_GotFocus");
		}
		private void TB_deviceName_LostFocus(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo TB_deviceName_LostFocus");
		}
		private void TB_firmware_GotFocus(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo TB_firmware_GotFocus");
		}
		private void TB_firmware_LostFocus(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo TB_firmware_LostFocus");
		}
		private void TB_website_GotFocus(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo TB_website_GotFocus");
		}
		private void TB_website_LostFocus(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo TB_website_LostFocus");
		}
		#endregion WizardDeviceInfo
		#region CollectInput
		private bool ValidateInputCollect() {
			System.Windows.MessageBox.Show("todo ValidateInputCollect");
			return true;
		}
		public void CollectInputCollect() {
			System.Windows.MessageBox.Show("todo CollectInputCollect");
		}
		public delegate void CollectInputCollectDelegateDone(bool done);
		/// <summary>
		/// Completion callback for collection. Judging by the delegate signature, it is meant to
		/// run on the UI thread, because it touches TI_collect.
		/// </summary>
		public void CollectInputCollectInThreadResult(bool done) {
			Collected = done;
			TI_collect.Background = System.Windows.Media.Brushes.LightBlue;
		}

		public delegate void CollectInputCollectDelegateInterim(int prorgess, int max);
		/// <summary>
		/// Progress callback for collection. It clears Collected, so a run that is still in
		/// progress never counts as collected. Example: progress 3 of max 10 shows "Fortschritt
		/// 3/10". The result goes into the same text block the transmit progress uses.
		/// </summary>
		public void CollectInputCollectInThreadInterim(int progress, int max) {
			Collected = false;
			TB_transmitPercent.Text = "Fortschritt " + progress.ToString() + "/" + max.ToString();
		}
		void CollectInputCollectInThread() {
			System.Windows.MessageBox.Show("todo CollectInputCollectInThread()");
		}
		/// <summary>
		/// Written by both collection callbacks: the interim callback sets it to false, and the
		/// done callback sets it to the reported result.
		/// </summary>
		public bool Collected {
			get { return _collected; }
			set { _collected = value; }
		}
		#endregion CollectInput
		#region CollectPage
		private void BTN_CollectPrev_Click(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo BTN_CollectPrev_Click");
		}
		private void BTN_CollectNext_Click(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo BTN_CollectNext_Click");
		}
		private void TI_collect_GotFocus(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo TI_collect_GotFocus");
		}
		#endregion CollectPage
		#region Transmit Page
		private bool ValidateInputTransmit() {
			System.Windows.MessageBox.Show("todo   ValidateInputTransmit()");
			return true;
		}
		private void CollectInputTransmit() {
			System.Windows.MessageBox.Show("todo CollectInputTransmit");
		}
		private void BTN_TransmitPrev_Click(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo BTN_TransmitPrev_Click");
		}
		private void TI_transmit_GotFocus(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo TI_transmit_GotFocus");
		}
		private void BTN_Transmit_Click(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo BTN_Transmit_Click");
		}

		public bool OnCancelPage() {
			System.Windows.MessageBox.Show("todo   OnCancelPage()");
			return true;
		}
		#endregion Transmit Page
		#region sendMail
		public delegate void TransmitDelegateDone(bool done);

		public delegate void TransmitDelegateInterim(int prorgess);
		/// <summary>
		/// The denominator is fixed, so progress 5 shows "5/8". Values reported above 8 are
		/// displayed as they are.
		/// </summary>
		public void TransmitInThreadInterim(int progress) {
			TB_transmitPercent.Text = progress.ToString() + "/8";
		}
		void TransmitInThread() {
			System.Windows.MessageBox.Show("todoS TransmitInThread");
		}

		/// <summary>
		/// Progress events from SupportHelper may be raised off the UI thread. BeginInvoke marshals
		/// the update onto the window's dispatcher without blocking the caller, so updates arrive
		/// asynchronously but in order.
		/// </summary>
		private void OnSupportHelper_Progress(object sender, int progress) {
			Dispatcher.BeginInvoke(new TransmitDelegateInterim(TransmitInThreadInterim), progress);
		}

		private void SendMessageAndSaveRequest() {
			System.Windows.MessageBox.Show("todo   SendMessageAndSaveRequest()");
		}
		#endregion sendMail
		void CloseWindow() {
			Close();
		}
		private void CB_Request_Checked(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo   CB_Request_Checked");
		}

		private void CB_Request_Unchecked(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo CB_Request_Unchecked");
		}
		private void BTN_srPositive_Click(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo   BTN_srPositive_Click");
		}

		private void BTN_srNegative_Click(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo   BTN_srNegative_Click");
		}

		private void BTN_srZipFile_Click(object sender, RoutedEventArgs e) {
			System.Windows.MessageBox.Show("todo   BTN_srZipFile_Click");
		}
		#endregion gui events
	}
}
