/*
 * Lets the user pick where recordings to import come from, then turns that choice into the paths
 * of files to import. OpenDialogDecision.Choose shows one button per source and opens the matching
 * dialog: a folder of chunked recordings, the network receiver or a UPnP media server.
 * RecInfoHelper does the reading behind those dialogs. OpenDialogTechniport runs its network work
 * on a BackgroundWorker, guarded by a busy flag. Work fills shared fields on the worker thread,
 * and WorkDone reads them on the UI thread. Static fields keep the last folders between openings
 * of the dialogs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Xml.Linq;
using OpenSource.UPnP;
using TORBENIX.Conversion;
using TORBENIX.Generator.CFParser;

namespace TORBENIX.Gui._2Recordings
{
	/// <summary>
	/// One item found by BrowseUpnp: the dc:title, the text of the res element, its size attribute
	/// (0 when absent) and the target .ts path made by TsFileName.
	/// </summary>
	public class UpnpRecInfo
	{
		#region Felder
		public string Name;
		public string Url;
		public string DestFilename;
		public long TargetSize;
		#endregion
	}
}

namespace TORBENIX.Gui._2Recordings
{
	public class DefinitionsListChapterItem : System.Windows.Controls.UserControl
	{
	}
}

namespace TORBENIX.Gui._2Recordings
{
	public class DefinitionsListCutItem : System.Windows.Controls.UserControl
	{
	}
}

namespace TORBENIX.Gui._2Recordings
{
	public class DefinitionsListErrorItem : System.Windows.Controls.UserControl
	{
	}
}

namespace TORBENIX.Gui._2Recordings
{
	/// <summary>
	/// Lists the chunked recordings of a folder (the receiver's "name#chunk#id#.ts" files); the
	/// one chosen is usedRecInfo.
	/// </summary>
	public partial class OpenDialogChunks : System.Windows.Window
	{
		/// <summary>
		/// The folder box starts at the folder last chosen in any instance, or empty on first use,
		/// and the list fills at once.
		/// </summary>
		public OpenDialogChunks()
		{
			InitializeComponent();
			TB_folder.Text = lastRootFolder ?? "";
			ListChunks();
		}

		private void ListChunks()
		{
			// A folder that does not exist, empty text included, is not scanned and gives an empty
			// list.
			recInfos = Directory.Exists(TB_folder.Text) ? RecInfoHelper.GetChunkedRecordings(TB_folder.Text) : new List<RecInfo>();
			// Each entry shows the name and the number of chunk files, e.g. "Show (3)". Entries
			// keep the order of recInfos, which BTN_ok_Click relies on when it indexes by
			// SelectedIndex.
			LB_recordings.ItemsSource = recInfos.Select(r => r.Name + " (" + r.RecFiles.Length + ")").ToList();
		}

		private void BTN_folder_Click(object sender, RoutedEventArgs e)
		{
			var dialog = new System.Windows.Forms.FolderBrowserDialog { SelectedPath = TB_folder.Text };
			if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
				return;
			// Stored in the static field so the next dialog opens here.
			TB_folder.Text = lastRootFolder = dialog.SelectedPath;
			ListChunks();
		}

		private void BTN_ok_Click(object sender, RoutedEventArgs e)
		{
			// Without a selection the dialog stays open.
			if (LB_recordings.SelectedIndex < 0)
				return;
			usedRecInfo = recInfos[LB_recordings.SelectedIndex];
			DialogResult = true;
		}

		#region Felder
		/// <summary>
		/// Static, so it is shared by every instance for the life of the process.
		/// </summary>
		private static String lastRootFolder;

		private List<RecInfo> recInfos;

		/// <summary>
		/// Set only when OK is pressed with a selection; Choose reads it only when ShowDialog
		/// returned true.
		/// </summary>
		public RecInfo usedRecInfo;
		#endregion
	}
}

namespace TORBENIX.Gui._2Recordings
{
	/// <summary>
	/// What the source dialogs read of their sources: the chunked recordings of a folder, the
	/// recordings of the receiver and those of a UPnP media server.
	/// </summary>
	public static class RecInfoHelper
	{
		public const string ContentDirectory = "urn:schemas-upnp-org:service:ContentDirectory:1";

		/// <summary>
		/// Elements of the Browse result are looked up with these namespaces; without them Elements
		/// would match nothing.
		/// </summary>
		private static readonly XNamespace Didl = "urn:schemas-upnp-org:metadata-1-0/DIDL-Lite/";
		private static readonly XNamespace Dc = "http://purl.org/dc/elements/1.1/";

		/// <summary>
		/// Each recording of the folder made of chunks, with its chunks in their order; other
		/// files are left out.
		/// </summary>
		public static List<RecInfo> GetChunkedRecordings(string folder)
		{
			// The name is the text of the first chunk's file name before the first of
			// MetadataConst.SeparatorChars, so each group must hold at least one file.
			return TORBENIX.Projects.ProjectManager.GetChunkedRecordings(folder)
				.Select(files => new RecInfo { Name = Path.GetFileName(files[0]).Split(MetadataConst.SeparatorChars)[0], RecFiles = files })
				.ToList();
		}

		/// <summary>
		/// The receiver at the address, connected and known by its description (GetRecord asks
		/// the receivers it knows for the size of a recording); null when none answers there.
		/// </summary>
		public static MediaFileProtocol ConnectReceiver(string ip)
		{
			IPAddress address;
			var receiver = new MediaFileProtocol();
			// An address that does not parse, or a failed connection, gives null rather than a
			// half-set receiver.
			if (!IPAddress.TryParse(ip, out address) || !receiver.ConnectToReceiver(address, false))
				return null;
			// Replaces the receiver list with this single address, paired with its description.
			receiver.ReceiverIpList = new Dictionary<IPAddress, string> { { address, receiver.GetBoxDesc() } };
			return receiver;
		}

		/// <summary>
		/// Fetches the receiver's recording into the folder; no files when the receiver does not
		/// send it.
		/// </summary>
		public static RecInfo FetchFromReceiver(MediaFileProtocol receiver, int id, string name, string folder)
		{
			// ChangeExtension replaces the last extension, e.g. "News.mpg" becomes "News.ts" and
			// "Part 1.5" becomes "Part 1.ts".
			string file = Path.Combine(folder, Path.ChangeExtension(name, ".ts"));
			Directory.CreateDirectory(folder);
			// Only Status.Ok counts as fetched.
			bool fetched = receiver.GetRecord(id, file) == MediaFileProtocol.Status.Ok;
			// An empty RecFiles array is how WorkDone learns that the fetch failed.
			return new RecInfo { Name = name, RecFiles = fetched ? new[] { file } : new string[0] };
		}

		/// <summary>
		/// The recordings in the media server's folder of that id, each to be downloaded into the
		/// destination folder under its title; the sub-folders (id, title) go into folders.
		/// </summary>
		public static List<UpnpRecInfo> BrowseUpnp(UPnPService directory, string id, string destFolder, List<KeyValuePair<string, string>> folders)
		{
			// Out argument, filled by InvokeSync and read back through DataValue.
			var result = new UPnPArgument("Result", null);
			// Under the ContentDirectory standard, StartingIndex 0 with RequestedCount 0 asks for
			// all direct children in one call.
			directory.InvokeSync("Browse", new[] { new UPnPArgument("ObjectID", id), new UPnPArgument("BrowseFlag", "BrowseDirectChildren"),
				new UPnPArgument("Filter", "*"), new UPnPArgument("StartingIndex", 0), new UPnPArgument("RequestedCount", 0),
				new UPnPArgument("SortCriteria", ""), result });
			XElement didl = XElement.Parse((string)result.DataValue);
			// Containers are appended to the caller's list, which is not cleared, as (id, title)
			// pairs that can be passed back as id to browse deeper.
			folders.AddRange(didl.Elements(Didl + "container").Select(c => new KeyValuePair<string, string>((string)c.Attribute("id"), (string)c.Element(Dc + "title"))));
			// Items without a res element are skipped. A missing size attribute casts to null and
			// becomes 0.
			return didl.Elements(Didl + "item").Where(i => i.Element(Didl + "res") != null).Select(i => new UpnpRecInfo
			{
				Name = (string)i.Element(Dc + "title"),
				Url = (string)i.Element(Didl + "res"),
				TargetSize = (long?)i.Element(Didl + "res").Attribute("size") ?? 0,
				DestFilename = TsFileName(destFolder, (string)i.Element(Dc + "title"))
			}).ToList();
		}

		/// <summary>
		/// The .ts file in the folder that a recording of that title is downloaded to; a character
		/// that a file name cannot hold becomes '_'.
		/// </summary>
		public static string TsFileName(string folder, string title)
		{
			// Each character not allowed in a file name becomes '_', e.g. "A/B: C" gives "A_B_
			// C.ts" on Windows.
			return Path.Combine(folder, string.Concat(title.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c)) + ".ts");
		}
	}
}

namespace TORBENIX.Gui._2Recordings
{
	/// <summary>
	/// Name and file paths of one recording; as a struct its default value has null RecFiles.
	/// </summary>
	public struct RecInfo {
		#region Felder
		public string Name;
		public string[] RecFiles;
		#endregion
	}
}

namespace TORBENIX.Gui._2Recordings
{
	/// <summary>
	/// Asks where the recordings to import come from.
	/// </summary>
	public partial class OpenDialogDecision : System.Windows.Window
	{
		/// <summary>
		/// One button is made per entry. NONE has no entry, so it remains only when the window
		/// closes without a button press.
		/// </summary>
		private static readonly Dictionary<Decision, string> OptionTexts = new Dictionary<Decision, string>
		{
			{ Decision.CHUNK, "Chunked recording (folder)" },
			{ Decision.TECHNIPORT, "Receiver (network)" },
			{ Decision.UPNP, "UPnP media server" },
			{ Decision.OTHER, "Other files" }
		};

		public OpenDialogDecision()
		{
			InitializeComponent();
			availableOptions = OptionTexts.Keys.ToList();
			foreach (Decision option in availableOptions)
			{
				var button = new Button { Content = OptionTexts[option], Tag = option, Margin = new Thickness(4) };
				button.Click += (sender, e) =>
				{
					// The Tag carries the Decision back from the button that was clicked.
					DecisionResult = (Decision)((Button)sender).Tag;
					// Setting DialogResult closes the modal window.
					DialogResult = true;
				};
				Options.Children.Add(button);
			}
		}

		/// <summary>
		/// Asks for the source, then opens its dialog (the file dialog for other files); the files
		/// to import, null when none were chosen. Of a chunked recording it is the first chunk:
		/// the import finds the others by their names.
		/// </summary>
		public static string[] Choose(System.Windows.Forms.OpenFileDialog fileDialog)
		{
			var decision = new OpenDialogDecision { Owner = Application.Current.MainWindow };
			decision.ShowDialog();
			// Closing the window leaves DecisionResult at NONE, which falls through to default and
			// returns null.
			switch (decision.DecisionResult)
			{
				case Decision.CHUNK:
					var chunks = new OpenDialogChunks { Owner = decision.Owner };
					// Only the first chunk is returned.
					return chunks.ShowDialog() == true ? chunks.usedRecInfo.RecFiles.Take(1).ToArray() : null;
				case Decision.TECHNIPORT:
					var receiver = new OpenDialogTechniport(OpenDialogTechniport.START_MODE.IMPORT_MODE) { Owner = decision.Owner };
					// The fetched .ts file, one path.
					return receiver.ShowDialog() == true ? receiver.usedRecInfo.RecFiles : null;
				case Decision.UPNP:
					var upnp = new OpenDialogUpnp { Owner = decision.Owner };
					return upnp.ShowDialog() == true ? upnp.RecList.Select(r => r.DestFilename).ToArray() : null;
				case Decision.OTHER:
					// Uses the caller's file dialog, so its filter and multiselect settings apply.
					return fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK ? fileDialog.FileNames : null;
				default:
					return null;
			}
		}

		#region Felder
		public Decision DecisionResult;

		private List<Decision> availableOptions;
		#endregion

		#region Verschachtelte Typen
		/// <summary>
		/// NONE is the enum's zero value, so it is the default of DecisionResult.
		/// </summary>
		public enum Decision
		{
			NONE,
			CHUNK,
			TECHNIPORT,
			OTHER,
			UPNP,
		}
		#endregion
	}
}

namespace TORBENIX.Gui._2Recordings
{
	/// <summary>
	/// The receiver on the network (MediaFileProtocol) at the address of the setting
	/// TechnisatReceiverAddress, or one typed or found by searching the network: IMPORT_MODE
	/// lists its recordings and fetches the one chosen (usedRecInfo), each mode but IP_ONLY sends
	/// recordings to it (EXPORT_MODE those it is given), and IP_ONLY only sets its address.
	/// </summary>
	public partial class OpenDialogTechniport : System.Windows.Window
	{
		/// <summary>
		/// Kept across works and reused while IsConnected. Work replaces it when it is null or
		/// disconnected.
		/// </summary>
		private MediaFileProtocol receiver;

		public OpenDialogTechniport(START_MODE mode, List<string> files = null)
		{
			InitializeComponent();
			startMode = mode;
			// A null list becomes empty, so an upload without files still refreshes the listing.
			selectedFiles = files ?? new List<string>();
			// Folder list passed to GetFolder; a single empty entry.
			paths = new List<string> { "" };
			// Static: only the first opening takes Settings.OutputFolder. Downloads then land
			// there.
			lastFolder = lastFolder ?? Settings.OutputFolder;
			// IMPORT_MODE shows list, download and upload. EXPORT_MODE shows upload only. IP_ONLY
			// shows only OK.
			BTN_download.Visibility = LB_recordings.Visibility = mode == START_MODE.IMPORT_MODE ? Visibility.Visible : Visibility.Collapsed;
			BTN_upload.Visibility = mode == START_MODE.IP_ONLY ? Visibility.Collapsed : Visibility.Visible;
			BTN_ok.Visibility = mode == START_MODE.IP_ONLY ? Visibility.Visible : Visibility.Collapsed;
			worker = new BackgroundWorker();
			worker.DoWork += Work;
			worker.RunWorkerCompleted += WorkDone;
			// During AutoScan this reports progress every 500 ms from counters that the worker
			// thread updates.
			scanTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(500) };
			scanTimer.Tick += (sender, e) => TB_status.Text = "Searching the network: " + pendingScans + " addresses left, " + foundAddresses.Count + " receivers found.";
			TB_ip.Text = Settings.TechnisatReceiverAddress ?? "";
			// With a saved address the dialog connects and lists at once.
			if (TB_ip.Text != "")
				Start(WorkMode.ManScan, null);
		}

		private void Start(WorkMode mode, object argument)
		{
			// Only one work runs at a time; RunWorkerAsync on a busy BackgroundWorker throws
			// InvalidOperationException.
			if (busy)
				return;
			busy = true;
			workMode = mode;
			startTime = DateTime.Now;
			// Read here on the UI thread, because Work runs on another thread and must not touch
			// TB_ip.
			currentIp = TB_ip.Text.Trim();
			TB_status.Text = "Working...";
			if (mode == WorkMode.AutoScan)
				scanTimer.Start();
			worker.RunWorkerAsync(argument);
		}

		private void Work(object sender, DoWorkEventArgs e)
		{
			if (workMode == WorkMode.AutoScan)
			{
				foundAddresses = new System.Collections.Concurrent.ConcurrentBag<IPAddress>();
				// Parallel.For's upper bound is exclusive, so i runs 1 to 254: exactly 254
				// addresses.
				pendingScans = 254;
				Parallel.For(1, 255, i =>
				{
					// After the window closes, the remaining iterations skip detection. A default
					// pair has a null Key, so nothing is added.
					KeyValuePair<IPAddress, string> found = cancelRequested ? new KeyValuePair<IPAddress, string>() : new MediaFileProtocol().TryToDetectReceiver(i);
					if (found.Key != null)
						foundAddresses.Add(found.Key);
					// Interlocked, because the iterations run in parallel.
					System.Threading.Interlocked.Decrement(ref pendingScans);
				});
				return;
			}
			if (receiver == null || !receiver.IsConnected)
				receiver = RecInfoHelper.ConnectReceiver(currentIp);
			if (receiver == null)
				throw new IOException("No receiver answers at " + currentIp + ".");
			if (workMode == WorkMode.RecDownload)
			{
				// The index refers to names and numbers from the last listing.
				int index = (int)e.Argument;
				e.Result = RecInfoHelper.FetchFromReceiver(receiver, numbers[index], names[index], lastFolder);
				return;
			}
			// The upload stops at the first refused file; files before it have already been sent.
			// Otherwise it falls through, so the listing is refreshed after the upload.
			if (workMode == WorkMode.RecUpload)
				foreach (string file in selectedFiles)
					if (!receiver.PutRecord(file))
						throw new IOException("The receiver did not take " + file + ".");
			// ManScan and a successful upload both end here, refreshing names and numbers.
			List<FileSystemData> list = receiver.GetFolder(paths);
			names = list.Select(r => r.Name).ToList();
			numbers = list.Select(r => r.Id).ToList();
		}

		private void WorkDone(object sender, RunWorkerCompletedEventArgs e)
		{
			// Cleared first so that any outcome, errors included, allows the next work.
			busy = false;
			scanTimer.Stop();
			if (e.Error != null)
			{
				TB_status.Text = e.Error.Message;
				return;
			}
			if (workMode == WorkMode.AutoScan)
			{
				// ConcurrentBag keeps no order, so addresses are listed in no fixed order.
				LB_devices.ItemsSource = foundAddresses.Select(a => a.ToString()).ToList();
				TB_status.Text = foundAddresses.Count + " receivers found.";
				return;
			}
			if (workMode == WorkMode.RecDownload)
			{
				usedRecInfo = (RecInfo)e.Result;
				// An empty RecFiles array means the fetch failed; the dialog stays open.
				if (usedRecInfo.RecFiles.Length > 0)
					DialogResult = true;
				else
					TB_status.Text = "The receiver did not send " + usedRecInfo.Name + ".";
				return;
			}
			// The address is saved only after a successful listing.
			Settings.TechnisatReceiverAddress = currentIp;
			LB_recordings.Items.Clear();
			for (int i = 0; i < names.Count; i++)
			{
				var item = new OpenDialogTechniportRecListItem();
				item.RecTitle.Text = names[i];
				item.RecInfo.Text = "No. " + numbers[i];
				LB_recordings.Items.Add(item);
			}
			// Seconds are truncated, e.g. 3.8 s shows as 3 s.
			TB_status.Text = "Receiver " + currentIp + ": " + names.Count + " recordings (" + (int)(DateTime.Now - startTime).TotalSeconds + " s).";
		}

		private void BTN_connect_Click(object sender, RoutedEventArgs e)
		{
			// Clearing receiver forces Work to connect anew to the address in TB_ip.
			receiver = null;
			Start(WorkMode.ManScan, null);
		}

		private void BTN_scan_Click(object sender, RoutedEventArgs e)
		{
			Start(WorkMode.AutoScan, null);
		}

		private void LB_devices_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (LB_devices.SelectedItem == null)
				return;
			TB_ip.Text = (string)LB_devices.SelectedItem;
			// Picking a found device connects to it straight away.
			BTN_connect_Click(sender, e);
		}

		private void BTN_download_Click(object sender, RoutedEventArgs e)
		{
			if (LB_recordings.SelectedIndex >= 0)
				Start(WorkMode.RecDownload, LB_recordings.SelectedIndex);
		}

		private void BTN_upload_Click(object sender, RoutedEventArgs e)
		{
			// EXPORT_MODE sends the files given to the constructor. The other modes ask for .ts
			// files.
			if (startMode != START_MODE.EXPORT_MODE)
			{
				var dialog = new System.Windows.Forms.OpenFileDialog { Multiselect = true, Filter = "TS|*.ts" };
				if (dialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
					return;
				selectedFiles = dialog.FileNames.ToList();
			}
			Start(WorkMode.RecUpload, null);
		}

		private void BTN_ok_Click(object sender, RoutedEventArgs e)
		{
			// OK only closes once a receiver has been connected.
			if (receiver != null)
				DialogResult = true;
		}

		private void Window_Closed(object sender, EventArgs e)
		{
			// Stops a running scan from detecting more addresses. The connection is ended only
			// when no work runs, since the worker may still be using it.
			cancelRequested = true;
			if (receiver != null && !busy)
				receiver.EndConnection();
		}

		#region Felder
		private System.ComponentModel.BackgroundWorker worker;

		private System.Windows.Threading.DispatcherTimer scanTimer;

		private System.Windows.Threading.DispatcherTimer statusTimer;

		private DateTime startTime;

		private START_MODE startMode;

		private WorkMode workMode;

		private bool busy;

		private List<string> names;

		private List<int> numbers;

		private List<string> paths;

		private string currentIp;

		private System.Collections.Concurrent.ConcurrentBag<System.Net.IPAddress> foundAddresses;

		private int pendingScans;

		private bool cancelRequested;

		protected OpenSource.UPnP.UPnPSmartControlPoint scp;

		private static String lastFolder;

		private static List<BitmapSource> icons;

		private List<RecInfo> recInfos;

		public RecInfo usedRecInfo;

		private List<string> selectedFiles;
		#endregion

		#region Kindtypen
		public enum START_MODE
		{
			EXPORT_MODE,
			IP_ONLY,
			IMPORT_MODE,
		}

		private enum WorkMode
		{
			AutoScan,
			ManScan,
			ReScan,
			RecDownload,
			RecUpload,
		}
		#endregion
	}
}

namespace TORBENIX.Gui._2Recordings
{
	public class OpenDialogTechniportDevListItem : System.Windows.Controls.UserControl
	{
	}
}
