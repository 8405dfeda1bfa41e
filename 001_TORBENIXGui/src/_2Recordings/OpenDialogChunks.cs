using System;
using System.Collections.Generic;
using System.Windows.Media.Imaging;

namespace TORBENIX.Gui._2Recordings
{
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
	public class OpenDialogChunks : System.Windows.Window
	{
		#region Felder
		/// <summary>
		/// Static, so every instance of this dialog in the process shares the last root folder.
		/// </summary>
		private static String lastRootFolder;

		private List<RecInfo> recInfos;

		/// <summary>
		/// Until assigned, this holds the default struct, with Name and RecFiles null.
		/// </summary>
		public RecInfo usedRecInfo;
		#endregion
	}
}

namespace TORBENIX.Gui._2Recordings
{
	public class RecInfoHelper
	{
	}
}

namespace TORBENIX.Gui._2Recordings
{
	/// <summary>
	/// A struct, so copying it copies the RecFiles array reference, not the array; both copies see
	/// the same file list.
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
	public class OpenDialogDecision : System.Windows.Window
	{
		#region Felder
		/// <summary>
		/// NONE is the first member and so the enum's default value; this field reads NONE until a
		/// choice is stored.
		/// </summary>
		public Decision DecisionResult;

		private List<Decision> availableOptions;
		#endregion

		#region Verschachtelte Typen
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
	public class OpenDialogTechniport : System.Windows.Window
	{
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

		/// <summary>
		/// A concurrent bag accepts adds from several threads at once, but keeps no order and does
		/// not reject duplicate addresses.
		/// </summary>
		private System.Collections.Concurrent.ConcurrentBag<System.Net.IPAddress> foundAddresses;

		private int pendingScans;

		private bool cancelRequested;

		protected OpenSource.UPnP.UPnPSmartControlPoint scp;

		private static String lastFolder;

		/// <summary>
		/// Static, so the icons are shared by every instance of this dialog.
		/// </summary>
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
