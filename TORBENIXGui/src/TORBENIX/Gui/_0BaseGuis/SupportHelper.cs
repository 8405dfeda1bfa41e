/*
 * Builds a support request as a zip archive in the temp folder and reads one back. Open creates
 * the archive at a path made from the customer's first name and the configured support file id,
 * and sets the SupportInfo the collectors fill. The Collect methods then add system information, a
 * screenshot, logs, project, configuration and sample video data, and CollectSupportInfo adds the
 * serialized SupportInfo; most files are first copied into the temp folder. Close finishes the
 * archive before UploadSupportRequest sends it, and Load later reads the SupportInfo entry from
 * the same path. CollectDeviceFiles writes folder listings into the static
 * SupportRequestStore.NewSupReq rather than into Info.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Drawing;
using System.Drawing.Imaging;

using TORBENIX.AppLogic._0Basics._4Various;
using TORBENIX.Basics;
using TORBENIX.Function;
using TORBENIX.Projects;
using TORBENIX.Gui.SupportData;

namespace TORBENIX.Gui._0BaseGuis
{
	internal partial class SupportHelper
	{
		#region Variables

		/// <summary>
		/// Set by Open and cleared by Close. Every AddFile call goes through it, so a Collect
		/// method run outside that window throws; the ones without a catch pass that on to the
		/// caller.
		/// </summary>
		private ZipStorer _zip;
		private SupportInfo _info;
		private long _requestId;
		/// <summary>
		/// Static, so it holds the last progress value reported to OnFtp_ProgressStatic by any
		/// upload.
		/// </summary>
		public static int UploadProgress;

		internal delegate void ProgressHandler(object sender, int progress);

		internal static string SupportFilePattern
		{
			[DebuggerStepThrough]
			get
			{
				// Only reads the configuration, so the value does not change from call to call;
				// for example, SupportFileId 4 gives "TORBENIX_5".
				int supportFileId = TORBENIX.Gui.Configuration.SupportFileId + 1;
				return string.Format("TORBENIX_{0}", supportFileId);
			}
		}
		/// <summary>
		/// Recomputed on every read from the current configuration, so changing the first name or
		/// the id between Open, Load and the upload points them at different files.
		/// </summary>
		public static string SupportFilePathTemp
		{
			[DebuggerStepThrough]
			get
			{
				string dir = TemporaryFolder;
				string user = TORBENIX.Gui.Configuration.CustomerFirstName;
				string key = SupportFilePattern;

				System.Text.StringBuilder sb = new System.Text.StringBuilder();
				sb.Append(user);
				// The separator is added only for a non-blank first name, so an empty name gives
				// "TORBENIX_n.supreq". A null first name throws here.
				if (user.Trim().Length > 0)
				{
					sb.Append("_");
				}
				sb.Append(key);
				sb.Append(".supreq");

				string supportFilePath = sb.ToString();
				// Only these ten characters become underscores; every other character is kept. For
				// example, the name "A-B (x)" and id 4 give "A-B (x)_TORBENIX_5.supreq", which
				// ends up as "A_B _x__TORBENIX_5.supreq".
				if (supportFilePath.Contains(",")) supportFilePath = supportFilePath.Replace(',', '_');
				if (supportFilePath.Contains(";")) supportFilePath = supportFilePath.Replace(';', '_');
				if (supportFilePath.Contains("-")) supportFilePath = supportFilePath.Replace('-', '_');
				if (supportFilePath.Contains("+")) supportFilePath = supportFilePath.Replace('+', '_');
				if (supportFilePath.Contains("&")) supportFilePath = supportFilePath.Replace('&', '_');
				if (supportFilePath.Contains("#")) supportFilePath = supportFilePath.Replace('#', '_');
				if (supportFilePath.Contains("%")) supportFilePath = supportFilePath.Replace('%', '_');
				if (supportFilePath.Contains("(")) supportFilePath = supportFilePath.Replace('(', '_');
				if (supportFilePath.Contains(")")) supportFilePath = supportFilePath.Replace(')', '_');
				if (supportFilePath.Contains("=")) supportFilePath = supportFilePath.Replace('=', '_');

				return Path.Combine(dir, supportFilePath);
			}
		}
		/// <summary>
		/// The single path that Open writes, Load reads and the parameterless UploadSupportRequest
		/// sends.
		/// </summary>
		public string SupportFilePath
		{
			[DebuggerStepThrough]
			get
			{
				return SupportFilePathTemp;
			}
		}
		internal static string TemporaryFolder
		{
			[DebuggerStepThrough]
			get
			{
				return Path.GetTempPath();
			}
		}
		internal static string SysInfoFilePath
		{
			[DebuggerStepThrough]
			get
			{
				return Path.Combine(TemporaryFolder, "SystemInformation.xml");
			}
		}
		internal static string SupportRequestFilePath
		{
			[DebuggerStepThrough]
			get
			{
				// Built by string concatenation, not Path.Combine. HasPendingRequest and
				// RemovePendingRequest use it, and it is independent of SupportFilePath.
				return TMStorage.TorleraSupportFolderPath + FileNameParts.FileExtSep + "snd";
			}
		}
		internal static string ScreenshotFilePath
		{
			[DebuggerStepThrough]
			get
			{
				return Path.Combine(TemporaryFolder, "screenshot.png");
			}
		}
        internal static string FiltergraphFilePath
        {
            [DebuggerStepThrough]
            get
            {
                return Path.Combine(TemporaryFolder, "filtergraph.grf");
            }
        }

		#endregion
		#region Methods

		internal void Open(SupportInfo info)
		{
			// An archive already held in ZIP is not closed here; Close does that. Info must be
			// non-null for CollectSystemInformation's error note and for CollectSupportInfo.
			ZIP = ZipStorer.Create(SupportFilePath, string.Empty);
			Info = info;
		}
		/// <summary>
		/// Replaces Info and returns it. With no file, DesignHelper.SupportInfo is returned and
		/// Info is left as it was. A missing entry makes Open throw on the null that GetEntry
		/// returns, and bad XML throws too; both end in an empty SupportInfo without TimeStamp or
		/// FilePosition.
		/// </summary>
		internal SupportInfo Load()
		{
			if ((SupportFilePath != null) && (File.Exists(SupportFilePath)))
			{
				TextReader reader = null;
				FileStream stream = null;

				try
				{
					stream = new FileStream(SupportFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
					// The request file is the archive that Open writes; the request's data is its
					// entry that CollectSupportInfo adds.
					reader = new StreamReader(new System.IO.Compression.ZipArchive(stream).GetEntry("SupportInfo.sreq").Open());
					XmlReaderSettings settings = new XmlReaderSettings();
					// With DTDs prohibited and no resolver, the XML reader fetches no external
					// content.
					settings.DtdProcessing = DtdProcessing.Prohibit;
					settings.XmlResolver = null;
					XmlSerializer xml = new XmlSerializer(typeof(SupportInfo));
					Info = (SupportInfo)xml.Deserialize(XmlReader.Create(reader, settings));
					// Formatted with the current culture, so the text differs between machines.
					Info.TimeStamp = File.GetLastWriteTime(SupportFilePath).ToString();
					Info.FilePosition = SupportFilePath;
					// The finally block disposes the reader again, which a StreamReader tolerates.
					reader.Dispose();
				}
				catch (Exception)
				{
					Info = new SupportInfo();
				}
				finally
				{
					if (reader != null)
					{
						reader.Dispose();
					}
					if (stream != null)
					{
						stream.Close();
					}
				}
				return Info;
			}
			// Returned only when no request file exists at the path.
			return DesignHelper.SupportInfo;
		}
		internal void Close()
		{
			if (ZIP != null)
			{
				ZIP.Close();
				ZIP = null;
			}
		}

		internal void CollectSystemInformation()
		{
			string systemInformation;

			try
			{
				// An empty report adds nothing to the archive and leaves no note in Attachments.
				systemInformation = DxDiagReport.BackupAndReadXML();
				if (systemInformation.Length > 0)
				{
					// Overwrites any earlier copy under the same fixed temp name.
					File.WriteAllText(SysInfoFilePath, systemInformation);
					AddFile(ZipStorer.Compression.Deflate, SysInfoFilePath, "System Information");
				}
			}
			catch (Exception ex)
			{
				// The request's data, written after this, notes why the system information is missing.
				Info.Attachments.Add(SystemInformation + " left out: " + ex.Message);
			}
		}

		/// <summary>
		/// Any failure is swallowed, so the archive simply lacks the screenshot. Store keeps the
		/// PNG as it is, since PNG data is already compressed.
		/// </summary>
		internal void CollectScreenshot()
		{
			try
			{
                // The virtual screen spans every monitor; its left and top can be negative when a
                // monitor sits left of or above the primary one.
                // It is taken in pixels, which the copy of the screen takes, at any display scaling.
                Rectangle screen = System.Windows.Forms.SystemInformation.VirtualScreen;
                // For example, a second 1920×1080 monitor left of a 1920×1080 primary gives Left
                // -1920, Top 0, Width 3840 and Height 1080, and the copy starts at (-1920, 0) and
                // goes to (0, 0) in the bitmap.
                int left = screen.Left;
                int top = screen.Top;
                int width = screen.Width;
                int height = screen.Height;
                // Create a new Bitmap object.
                Bitmap captureBitmap = new Bitmap(width, height);
                // Create a new Graphics object
                Graphics captureGraphics = Graphics.FromImage(captureBitmap);
                // Copy the screen to the capture area.
                captureGraphics.CopyFromScreen(left, top, 0, 0, new Size(width, height));
                captureGraphics.Dispose();
                captureBitmap.Save(ScreenshotFilePath, ImageFormat.Png);
                captureBitmap.Dispose();
                AddFile(ZipStorer.Compression.Store, ScreenshotFilePath, "Screenshot");
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Each menu file is taken from the project's folder under ProjectDirectory. There is no
		/// catch, so the first failing file stops the loop and reaches the caller.
		/// </summary>
		internal void CollectMenufiles(Project project)
		{
			foreach (string menuFile in project.MenuFiles)
			{
				AddFile(ZipStorer.Compression.Deflate, Path.Combine(ProjectManager.ProjectDirectory, project.Name, menuFile), "Menu File");
			}
		}
		/// <summary>
		/// Every file in the log's folder is collected, not only Logger.LogFile. Each is copied to
		/// the temp folder under its own name, overwriting an earlier copy, and the copy is added.
		/// A failure ends the loop, and logs added before it stay in the archive.
		/// </summary>
		internal void CollectLogfiles()
		{
			string logDir;
			string[] logFiles;
            string _tempFile;
			try
			{
				logDir = Path.GetDirectoryName(Logger.LogFile);
				logFiles = Directory.GetFiles(logDir);
				for (int i = 0; i < logFiles.Length; i++)
				{ 
                    // GetTempPath ends with a directory separator, so plain concatenation yields a
                    // path inside the temp folder.
                    _tempFile = Path.GetTempPath() + Path.GetFileName(logFiles[i]);
                    File.Copy(logFiles[i], _tempFile, true);
                    // The logs keep the name of their folder in the archive.
                    AddFile(ZipStorer.Compression.Store, _tempFile, Path.GetFileName(logDir) + "/", "Log File");
				}
			}
			catch (Exception)
			{
			}
		}
		internal void CollectProjectFiles(Project project)
		{
			string _tempFile;
			if (project != null)
			{
                _tempFile = Path.GetTempPath() + "project.dvrpp";
                // Must run before ListInfo is read, since it supplies the project file path used
                // below.
                project.InitProjectListBaseInfos();
                File.Copy(project.ListInfo.FullName, _tempFile, true);
                // The archive then holds the file twice: once as project.dvrpp and once under the
                // project file's own name.
                AddFile(ZipStorer.Compression.Deflate, _tempFile, "Project File");
                AddFile(ZipStorer.Compression.Deflate, project.ListInfo.FullName, "Project File");
			}
			else
			{
                _tempFile = Path.GetTempPath() + "project.dvrpp";
                // Without a project, the autosaved one is used instead; a missing file there throws
                // to the caller.
                File.Copy(Path.Combine(ProjectManager.ProjectDirectory, ProjectManager.AutosaveName, ProjectManager.FilenameStart + ProjectManager.FilenameExt), _tempFile, true);
                AddFile(ZipStorer.Compression.Deflate, _tempFile, "Project File");
			}
		}
		internal void CollectConfigFile()
		{
			string _tempFile;

			// Saved first so the file copied below holds the current settings.
			Configuration.Save();

            _tempFile = Path.GetTempPath() + "User.config";
            File.Copy(Configuration.ConfigurationFilePath, _tempFile, true);
            AddFile(ZipStorer.Compression.Deflate, _tempFile, "Configuration File");
            // Added both as the User.config copy and under the original's own name.
            AddFile(ZipStorer.Compression.Deflate, Configuration.ConfigurationFilePath, "Configuration File");
		}
        /// <summary>
        /// Snapshots Info at call time, so anything that changes Info, such as
        /// CollectSystemInformation's note, must run first. The entry name must stay
        /// "SupportInfo.sreq", because Load looks it up by that name.
        /// </summary>
        internal void CollectSupportInfo()
        {
            string _tempFile = Path.Combine(TemporaryFolder, "SupportInfo.sreq");

            using (StreamWriter writer = new StreamWriter(_tempFile))
            {
                XmlSerializer xml = new XmlSerializer(typeof(SupportInfo));
                xml.Serialize(writer, Info);
            }

            AddFile(ZipStorer.Compression.Deflate, _tempFile, "Support Information");
        }

		/// <summary>
		/// Parses the file name without its extension as a number. For example, "123456.mkv" has
		/// follow 4, so 10 − 4 = 6 characters give "123456". An extension not listed removes only
		/// one character, so "123456.mp4" leaves "123456.mp", which fails to parse. No listed
		/// extension, dot included, is a suffix of another, so the order of the checks does not
		/// matter.
		/// </summary>
		private long GetSegmentNumber(string filename)
		{
			try
			{
				// the last segment carries the extension
				filename = Path.GetFileName(filename);
				int follow = 1;
				if (filename.EndsWith(".mkv")) follow = 4;
				else if (filename.EndsWith(".avi")) follow = 4;
				else if (filename.EndsWith(".ts")) follow = 3;
				else if (filename.EndsWith(".mpg")) follow = 4;
				else if (filename.EndsWith(".mpv")) follow = 4;
				else if (filename.EndsWith(".mpeg")) follow = 5;
				else if (filename.EndsWith(".mpe")) follow = 4;
				else if (filename.EndsWith(".m1v")) follow = 4;
				else if (filename.EndsWith(".m2v")) follow = 4;
				else if (filename.EndsWith(".vob")) follow = 4;
				else if (filename.EndsWith(".ps")) follow = 3;
				else if (filename.EndsWith(".m2ts")) follow = 5;
				else if (filename.EndsWith(".mts")) follow = 4;
				else if (filename.EndsWith(".wmv")) follow = 4;

				long length = filename.Length - follow;
				string number = filename.Substring(0, (int)length);
				return long.Parse(number);
			}
			catch (Exception)
			{
				// Acts as the "no number" result, which CollectSampleFile tests for.
				return DesignHelper.FileLength;
			}
		}

		internal void CollectSampleFile(VideoTrack track, long position, int size)
		{
			if (track == null || GetSegmentNumber(track.VideoFilename) == DesignHelper.FileLength) return;
			// Integer division halves size first: size 5 gives 2 MiB, and size 1 gives 0 bytes and
			// an empty sample. The product is computed in int before it widens to long, so size/2
			// must stay below 2048.
			long _sampleSize = size / 2 * 1024 * 1024;
			long _secondSegmentPosition = GetSegmentNumber(track.VideoFilename) + position;
			string _tempFile;
			try
			{
				// Tracing with segment number 5000000 and a sample of 1048576 bytes: position 100
				// gives 5000100 − 1048576 = 3951524, and position −100 gives −100 + 4999900 =
				// 4999800. The result names the file that is read.
				position = position < 0 ? position + _secondSegmentPosition : _secondSegmentPosition - _sampleSize;
				// build file
				using (FileStream fr = new FileStream(Path.GetDirectoryName(track.VideoFilename) + "\\" + position.ToString(), FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					fr.Seek(0, System.IO.SeekOrigin.Begin);

					// The buffer has the full sample size; only the bytes read are written out, so a
					// shorter file gives a shorter sample.
					byte[] _buffer = new byte[_sampleSize];
					int _read = fr.Read(_buffer, 0, (int)_sampleSize);
					using (MemoryStream memory = new MemoryStream(_buffer, 0, _read))
					{
						FileStream fw;
                        // The temp copy takes the numeric name, so a later sample with the same
                        // number overwrites it.
                        _tempFile = Path.GetTempPath() + position.ToString();
                        fw = new FileStream(_tempFile, FileMode.Create, FileAccess.Write);

						// GetHeaderFromFile tests the end of the folder path, not of the file
						// name, so a header is only looked for when the video's folder path ends
						// with one of its extensions.
						string add = GetHeaderFromFile(Path.GetDirectoryName(track.VideoFilename), "\\" + position.ToString());
						if (add != null)
						{
							using (FileStream header = new FileStream(add, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
							{
								header.CopyTo(fw);
							}
						}
						// The order is header, then the sample bytes, then the footer.
						memory.WriteTo(fw);
						add = GetFooterFromFile(Path.GetDirectoryName(track.VideoFilename), "\\" + position.ToString());
						if (add != null)
						{
							using (FileStream footer = new FileStream(add, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
							{
								footer.CopyTo(fw);
							}
						}
                        fw.Close();
                        // The last seven characters of the video file name are prefixed with no
                        // separator. For example, "123456.mkv" and temp file "3951524" give entry
                        // "456.mkv3951524". A name shorter than seven characters makes Substring
                        // throw, and the catch drops the sample.
                        AddFile(ZipStorer.Compression.Deflate, _tempFile, Path.GetFileName(track.VideoFilename).Substring(Path.GetFileName(track.VideoFilename).Length - 7), "Sample File");
					}
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Samples the start of the given file itself. The temp copy keeps that file's name, and it
		/// goes to the archive root.
		/// </summary>
		internal void CollectSampleFile(string filePath, long position, int size)
		{
			if (filePath == null) return;
			long _sampleSize = size / 2 * 1024 * 1024;
			string _tempFile;
			try
			{
				// build file
				using (FileStream fr = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
				{
					fr.Seek(0, System.IO.SeekOrigin.Begin);

					byte[] _buffer = new byte[_sampleSize];
					int _read = fr.Read(_buffer, 0, (int)_sampleSize);
					using (MemoryStream memory = new MemoryStream(_buffer, 0, _read))
					{
						FileStream fw;
                        _tempFile = Path.GetTempPath() + Path.GetFileName(filePath);
                        fw = new FileStream(_tempFile, FileMode.Create, FileAccess.Write);

						string add = GetHeaderFromFile(Path.GetDirectoryName(filePath), "\\" + Path.GetFileName(filePath));
						if (add != null)
						{
							using (FileStream header = new FileStream(add, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
							{
								header.CopyTo(fw);
							}
						}
						memory.WriteTo(fw);
						add = GetFooterFromFile(Path.GetDirectoryName(filePath), "\\" + Path.GetFileName(filePath));
						if (add != null)
						{
							using (FileStream footer = new FileStream(add, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
							{
								footer.CopyTo(fw);
							}
						}
                        fw.Close();
                        AddFile(ZipStorer.Compression.Deflate, _tempFile, "Sample File");
					}
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Returns null unless filePath ends with one of the four extensions. headerFileName is
		/// appended by concatenation, so it must begin with a separator, as both callers pass it.
		/// The path is returned only if that file exists.
		/// </summary>
		internal string GetHeaderFromFile(string filePath, string headerFileName)
		{
			bool isH264 = filePath.EndsWith(".ts") ? true : filePath.EndsWith(".mkv") ? true : filePath.EndsWith(".avi") ? true : filePath.EndsWith(".mp4") ? true : false;
			if (!isH264) return null;
			try
			{
				string headerFilePath = filePath + headerFileName;
				return File.Exists(headerFilePath) ? headerFilePath : null;
			}
			catch (Exception)
			{
				return null;
			}
		}
		/// <summary>
		/// Works opposite to GetHeaderFromFile: a name ending in those extensions, a backslash or
		/// "\..\.." gets no footer. Otherwise the footer is the file in the same folder named with
		/// the segment number plus 1048576000. For example, "\3951524" gives length 7, then
		/// "3951524", then 1052527524.
		/// </summary>
		internal string GetFooterFromFile(string filePath, string footerFileName)
		{
			if (!(filePath != null && footerFileName != null)) return null;
			bool isH264 = footerFileName.EndsWith(".ts") ? true : footerFileName.EndsWith(".mkv") ? true : footerFileName.EndsWith(".avi") ? true : footerFileName.EndsWith(".mp4") ? true : footerFileName.EndsWith("\\") ? true : footerFileName.EndsWith("\\..\\..");
			if (isH264) return null;
			try
			{
				// the footer is taken from the following segment file
				long _segmentSize = (new FileInfo(filePath + footerFileName)).Length;
                List<string> _muxExtensions = TORBENIX.Function.FileHelper.MuxExtensions;
				// The segment's number is its name after the leading separator, less a mux
				// extension where one ends it.
				long length = footerFileName.Length - 1;
                // Each matching extension overwrites length, so the last match in the list decides
                // how much is cut.
                foreach (string item in _muxExtensions)
                {
                    if (footerFileName.EndsWith(item))
                    {
                        length = footerFileName.Length - 1 - item.Length;
                    }
                }
				string footerFileNamePartial = footerFileName.Substring(1, (int)length);
				long segmentNumber;
				// TryParse leaves segmentNumber at 0 when the name is not numeric, so the next segment is
				// then looked up under the name 1048576000.
				long.TryParse(footerFileNamePartial, out segmentNumber);
				segmentNumber = segmentNumber + 1000 * 1024 * 1024;
				// The footer file is looked up in the segment's folder.
				footerFileName = Path.Combine(filePath, segmentNumber.ToString());

                // Requires the segment to be larger than 1048576 bytes as well as the footer file
                // to exist.
                if (((_segmentSize - 1 * 1024 * 1024)) > 0 && File.Exists(footerFileName))
				    return footerFileName;
                else
                    return null;
			}
			catch (Exception)
			{
				return null;
			}
		}
		/// <summary>
		/// GetDirectories here runs outside the try, so a bad folder throws to the caller. The scan
		/// visits each subfolder of the video's folder and their subfolders. The test is only
		/// reached inside the inner loop, so a subfolder without subfolders of its own is never
		/// matched by its own size, though it still ends up recorded when it is the last one
		/// visited.
		/// </summary>
		internal void CollectDeviceFiles(VideoTrack videoTrack, int size)
		{
			if (videoTrack == null) return;
			string _locBaseDirectoryFile = string.Empty;
			string _locTopDirectoryFile = string.Empty;
			long _locBaseDirectoryFileSize = 0;
			long _locTopDirectoryFileSize = 0;

			string[] _directories = System.IO.Directory.GetDirectories(Path.GetDirectoryName(videoTrack.VideoFilename));

			try
			{
				bool found = false;
				foreach (string _directory in _directories)
				{
					if (found) break;
					string[] _newFolder = System.IO.Directory.GetDirectories(_directory);
					_locBaseDirectoryFileSize = TORBENIX.Function.Calculator.GetDirectorySize(new DirectoryInfo(_directory));
					_locBaseDirectoryFile = _directory;
					foreach (string _folder in _newFolder)
					{
						_locTopDirectoryFileSize = TORBENIX.Function.Calculator.GetDirectorySize(new DirectoryInfo(_folder));
						_locTopDirectoryFile = _folder;
						// The third test is implied by the second for a positive size. The first
						// folders that meet it end both loops; without them the last visited win.
						if (_locBaseDirectoryFileSize >= 1024 * 1024 * size ||
							_locTopDirectoryFileSize >= 1024 * 1024 * size ||
                            _locTopDirectoryFileSize >= 1024 * 1024 * 2 * size)
						{
							found = true;
							break;
						}
					}
				}
			}
			catch (Exception)
			{
			}

            // A fresh InfoDevice replaces any earlier one, including DeviceName and the other
            // device fields. NewSupReq must already be set.
            SupportRequestStore.NewSupReq.InfoDevice = new SupportInfoDevice();
            SupportRequestStore.NewSupReq.InfoDevice.BaseDirectoryFiles = new System.Collections.Generic.List<string>();
            SupportRequestStore.NewSupReq.InfoDevice.BaseDirectoryFilesSize = new System.Collections.Generic.List<long>();
            SupportRequestStore.NewSupReq.InfoDevice.TopDirectoryFiles = new System.Collections.Generic.List<string>();
            SupportRequestStore.NewSupReq.InfoDevice.TopDirectoryFilesSize = new System.Collections.Generic.List<long>();

            SupportRequestStore.NewSupReq.InfoDevice.BaseDirectoryName = _locBaseDirectoryFile;
            // Lists only the files directly in the chosen folder. An empty name, when there are no
            // subfolders, gives an empty list.
            SupportRequestStore.NewSupReq.InfoDevice.BaseDirectoryFiles = _locBaseDirectoryFile.Length > 0 ? Directory.GetFiles(_locBaseDirectoryFile).ToList() : new List<string>();

			List<long> _sizes = new List<long>();
			SupportRequestStore.NewSupReq.InfoDevice.BaseDirectoryFiles.ForEach(delegate(String name)
			{
                // Sizes are added in the same order as the names, so index i of both lists
                // describes the same file.
                _sizes.Add(new FileInfo(name).Length);
			}
                );
            SupportRequestStore.NewSupReq.InfoDevice.BaseDirectoryFilesSize = _sizes;

			// top
            SupportRequestStore.NewSupReq.InfoDevice.TopDirectoryName = _locTopDirectoryFile;
            SupportRequestStore.NewSupReq.InfoDevice.TopDirectoryFiles = _locTopDirectoryFile.Length > 0 ? Directory.GetFiles(_locTopDirectoryFile).ToList() : new List<string>();

			_sizes = new List<long>();
			SupportRequestStore.NewSupReq.InfoDevice.TopDirectoryFiles.ForEach(delegate(String name)
			{
                _sizes.Add(new FileInfo(name).Length);
			}
                );
            SupportRequestStore.NewSupReq.InfoDevice.TopDirectoryFilesSize = _sizes;
		}
		/// <summary>
		/// Runs the same scan, but keeps the existing InfoDevice, which must be non-null, and
		/// replaces only the two name lists. The size lists are left as they were. A size of 0
		/// returns at once.
		/// </summary>
		internal void CollectDeviceFiles(string filePath, int size)
		{
			if (filePath == null || size == 0) return;
			string _locBaseDirectoryFilePath = string.Empty;
			string _locTopDirectoryFilePath = string.Empty;
			long _locBaseDirectoryFileSize = 0;
			long _locTopDirectoryFileSize = 0;

			string[] _directories = System.IO.Directory.GetDirectories(Path.GetDirectoryName(filePath));

			try
			{
				bool found = false;
				foreach (string _directory in _directories)
				{
					if (found) break;
					string[] _newFolder = System.IO.Directory.GetDirectories(_directory);
					_locBaseDirectoryFileSize = TORBENIX.Function.Calculator.GetDirectorySize(new DirectoryInfo(_directory));
					_locBaseDirectoryFilePath = _directory;
					foreach (string _folder in _newFolder)
					{
						_locTopDirectoryFileSize = TORBENIX.Function.Calculator.GetDirectorySize(new DirectoryInfo(_folder));
						_locTopDirectoryFilePath = _folder;
						if (_locBaseDirectoryFileSize >= 1024 * 1024 * size ||
							_locTopDirectoryFileSize >= 1024 * 1024 * size ||
                            _locTopDirectoryFileSize >= 1024 * 1024 * 2 * size)
						{
							found = true;
							break;
						}
					}
				}
			}
			catch (Exception)
			{
			}

            SupportRequestStore.NewSupReq.InfoDevice.BaseDirectoryFiles = new System.Collections.Generic.List<string>();
			if (_locBaseDirectoryFilePath.Length > 0) SupportRequestStore.NewSupReq.InfoDevice.BaseDirectoryFiles.AddRange(Directory.GetFiles(_locBaseDirectoryFilePath));

            SupportRequestStore.NewSupReq.InfoDevice.TopDirectoryFiles = new System.Collections.Generic.List<string>();
			if (_locTopDirectoryFilePath.Length > 0) SupportRequestStore.NewSupReq.InfoDevice.TopDirectoryFiles.AddRange(Directory.GetFiles(_locTopDirectoryFilePath));
		}
		/// <summary>
		/// Like the overload above, but the first entries of the lists are filePath joined with the
		/// second and last segment names. That join is plain concatenation, so one of the two sides
		/// must supply the separator.
		/// </summary>
		internal void CollectDeviceFiles(string filePath, int size, string filePathSecondSegment, string filePathLastSegment)
		{
			if (filePath == null || size == 0) return;
			string _locBaseDirectoryFilePath = string.Empty;
			string _locTopDirectoryFilePath = string.Empty;
			long _locBaseDirectoryFileSize = 0;
			long _locTopDirectoryFileSize = 0;

			string[] _directories = System.IO.Directory.GetDirectories(Path.GetDirectoryName(filePath));

			try
			{
				bool found = false;
				foreach (string _directory in _directories)
				{
					if (found) break;
					string[] _newFolder = System.IO.Directory.GetDirectories(_directory);
					_locBaseDirectoryFileSize = TORBENIX.Function.Calculator.GetDirectorySize(new DirectoryInfo(_directory));
					_locBaseDirectoryFilePath = _directory;
					foreach (string _folder in _newFolder)
					{
						_locTopDirectoryFileSize = TORBENIX.Function.Calculator.GetDirectorySize(new DirectoryInfo(_folder));
						_locTopDirectoryFilePath = _folder;
						if (_locBaseDirectoryFileSize >= 1024 * 1024 * size ||
							_locTopDirectoryFileSize >= 1024 * 1024 * size ||
                            _locTopDirectoryFileSize >= 1024 * 1024 * 2 * size)
						{
							found = true;
							break;
						}
					}
				}
			}
			catch (Exception)
			{
			}

			SupportRequestStore.NewSupReq.InfoDevice.BaseDirectoryFiles = new System.Collections.Generic.List<string>();
			SupportRequestStore.NewSupReq.InfoDevice.TopDirectoryFiles = new System.Collections.Generic.List<string>();
			SupportRequestStore.NewSupReq.InfoDevice.BaseDirectoryFiles.Add(filePath + filePathSecondSegment);
			if (_locBaseDirectoryFilePath.Length > 0) SupportRequestStore.NewSupReq.InfoDevice.BaseDirectoryFiles.AddRange(Directory.GetFiles(_locBaseDirectoryFilePath));
			SupportRequestStore.NewSupReq.InfoDevice.TopDirectoryFiles.Add(filePath + filePathLastSegment);
			if (_locTopDirectoryFilePath.Length > 0) SupportRequestStore.NewSupReq.InfoDevice.TopDirectoryFiles.AddRange(Directory.GetFiles(_locTopDirectoryFilePath));
		}

		/// <summary>
		/// The entry is named after the file alone, so files with the same name from different
		/// folders get entries of the same name. Text becomes the entry's comment in ZipStorer.
		/// </summary>
		private void AddFile(ZipStorer.Compression compression, string filePath, string Text)
		{
			ZIP.AddFile(compression, filePath, Path.GetFileName(filePath), Text);
		}
		/// <summary>
		/// zipFolder is prefixed directly, so it forms a folder in the archive only when it ends
		/// with "/", as CollectLogfiles passes.
		/// </summary>
		private void AddFile(ZipStorer.Compression compression, string filePath, string zipFolder, string Text)
		{							
			ZIP.AddFile(compression, filePath, zipFolder + Path.GetFileName(filePath), Text);
		}

		internal bool UploadSupportRequest()
		{
			return UploadSupportRequest(SupportFilePath);
		}
		/// <summary>
		/// The remote name comes from the customer's email, not from the local file name. A missing
		/// file returns false without an upload; otherwise DataTransmitter's result is returned.
		/// Close should have run first so the archive is complete on disk.
		/// </summary>
		public static bool UploadSupportRequest(string requestFile)
		{
			if (File.Exists(requestFile))
			{
				string _remoteFileName = TORBENIX.Gui.Configuration.CustomerEmail + ".supreq";
				return TORBENIX.Function.DataTransmitter.UploadFtp(requestFile, _remoteFileName);
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Only records the value; unlike OnFtp_Progress, it raises no event and cannot cancel.
		/// </summary>
		public static void OnFtp_ProgressStatic(Object sender, Int32 progress)
		{
			UploadProgress = progress;
		}
		/// <summary>
		/// Cancellation is checked only when progress is reported, so setting IsCancelled takes
		/// effect at the next report.
		/// </summary>
		private void OnFtp_Progress(Object sender, Int32 progress)
		{
			RaiseProgress(progress);

			if (IsCancelled)
			{
				TORBENIX.Function.DataTransmitter.AbortFtpUpload();
			}
		}

		/// <summary>
		/// Set by the caller to stop an upload; OnFtp_Progress reads it.
		/// </summary>
		internal bool IsCancelled
		{
			get
			{
				return isCancelled;
			}
			set
			{
				isCancelled = value;
			}
		}

		internal event ProgressHandler Progress;
		/// <summary>
		/// With no subscribers, nothing happens.
		/// </summary>
		internal void RaiseProgress(int progress)
		{
			if (Progress != null)
			{
				Progress(this, progress);
			}
		}

		public static bool HasPendingRequest
		{
			get
			{
				return File.Exists(SupportRequestFilePath);
			}
		}
		/// <summary>
		/// File.Delete does nothing when the file is absent.
		/// </summary>
		public static void RemovePendingRequest()
		{
            File.Delete(SupportRequestFilePath);
		}

		#endregion
		#region Properties

		internal ZipStorer ZIP
		{
			get
			{
				return _zip;
			}
			set
			{
				_zip = value;
			}
		}
		internal SupportInfo Info
		{
			get
			{
				return _info;
			}
			set
			{
				_info = value;
			}
		}
		internal long RequestId
		{
			get
			{
				return _requestId;
			}
			set
			{
				_requestId = value;
			}
		}

		#endregion
	}
    /// <summary>
    /// Serialized inside SupportInfo. The lists stay null until CollectDeviceFiles fills them, and
    /// the name and size lists are parallel by index.
    /// </summary>
    public class SupportInfoDevice
    {
        #region Variables

        private string _deviceName;
        private string _website;
        private string _firmware;
        private string _manufacturer;
        private string _additionalDeviceInfo;
        private string _baseDirectoryName;
        private System.Collections.Generic.List<string> _baseDirectoryFiles;
        private System.Collections.Generic.List<long> _baseDirectoryFilesSize;
        private string _topDirectoryName;
        private System.Collections.Generic.List<string> _topDirectoryFiles;
        private System.Collections.Generic.List<long> _topDirectoryFilesSize;
        [XmlElement]
        public string DeviceName
        {
            get
            {
                return _deviceName;
            }
            set
            {
                _deviceName = value;
            }
        }
        [XmlElement]
        public string Website
        {
            get
            {
                return _website;
            }
            set
            {
                _website = value;
            }
        }
        [XmlElement]
        public string Firmware
        {
            get
            {
                return _firmware;
            }
            set
            {
                _firmware = value;
            }
        }
        [XmlElement]
        public string Manufacturer
        {
            get
            {
                return _manufacturer;
            }
            set
            {
                _manufacturer = value;
            }
        }
        [XmlElement]
        public string AdditionalDeviceInfo
        {
            get
            {
                return _additionalDeviceInfo;
            }
            set
            {
                _additionalDeviceInfo = value;
            }
        }
        [XmlElement]
        public string BaseDirectoryName
        {
            get
            {
                return _baseDirectoryName;
            }
            set
            {
                _baseDirectoryName = value;
            }
        }
        [XmlArray]
        public System.Collections.Generic.List<string> BaseDirectoryFiles
        {
            get
            {
                return _baseDirectoryFiles;
            }
            set
            {
                _baseDirectoryFiles = value;
            }
        }
        [XmlArray]
        public System.Collections.Generic.List<long> BaseDirectoryFilesSize
        {
            get
            {
                return _baseDirectoryFilesSize;
            }
            set
            {
                _baseDirectoryFilesSize = value;
            }
        }
        [XmlElement]
        public string TopDirectoryName
        {
            get
            {
                return _topDirectoryName;
            }
            set
            {
                _topDirectoryName = value;
            }
        }
        [XmlArray]
        public System.Collections.Generic.List<string> TopDirectoryFiles
        {
            get
            {
                return _topDirectoryFiles;
            }
            set
            {
                _topDirectoryFiles = value;
            }
        }
        [XmlArray]
        public System.Collections.Generic.List<long> TopDirectoryFilesSize
        {
            get
            {
                return _topDirectoryFilesSize;
            }
            set
            {
                _topDirectoryFilesSize = value;
            }
        }

        #endregion
        #region Initialization

        /// <summary>
        /// XmlSerializer needs this parameterless constructor to rebuild the object when loading.
        /// </summary>
        public SupportInfoDevice() { }

        #endregion
    }
    /// <summary>
    /// Pairs one file name with its size.
    /// </summary>
    public class SupportInfoDeviceFiles
    {
        #region Variables

        private string _fileName;

        private long _fileSize;

        #endregion
        #region Initialization

        public SupportInfoDeviceFiles(string fileName, long size)
        {
            _fileName = fileName;
            _fileSize = size;
        }

        #endregion
        #region Methods

        [XmlElement]
        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                _fileName = value;
            }
        }
        [XmlElement]
        public long FileSize
        {
            get
            {
                return _fileSize;
            }
            set
            {
                _fileSize = value;
            }
        }

        #endregion
    }
    /// <summary>
    /// The XML root written into the archive by CollectSupportInfo and read back by Load.
    /// XmlSerializer also writes the public read-write properties without an attribute as elements.
    /// </summary>
    [XmlRoot]
    public class SupportInfo
    {
        #region Variables

        private int _userID;
        private int _customerNumber;
        private long _requestId;
        private string _customerName;
        private string _customerAddress;
        private string _customerCity;
        private string _customerEmail;
        private string _errorSource;
        private string _errorCause;
        private string _errorDescription;
        /// <summary>
        /// Starts as an empty list, so CollectSystemInformation can add a note without any setup.
        /// </summary>
        private System.Collections.Generic.List<string> _attachments = new System.Collections.Generic.List<string>();
        private string _sampleFileSourcePath;
        private string _sampleFilePath;
        private string _filePosition;
        private string _timeStamp;
        private int _sampleSize;
        private SupportInfoDevice _infoDevice;
        private bool _verifiedByCustomer;
        [XmlElement]
        public int UserID
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this._userID;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                this._userID = value;
            }
        }
        [XmlElement]
        public int CustomerNumber
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this._customerNumber;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                this._customerNumber = value;
            }
        }
        [XmlElement]
        public long RequestId
        {
            get
            {
                return this._requestId;
            }
            set
            {
                this._requestId = value;
            }
        }
        [XmlElement]
        public string CustomerName
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this._customerName;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                this._customerName = value;
            }
        }
        [XmlElement]
        public string CustomerAddress
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this._customerAddress;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                this._customerAddress = value;
            }
        }
        [XmlElement]
        public string CustomerCity
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this._customerCity;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                this._customerCity = value;
            }
        }
        [XmlElement]
        public string CustomerEmail
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this._customerEmail;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                this._customerEmail = value;
            }
        }
        [XmlElement]
        public string ErrorSource
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this._errorSource;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                this._errorSource = value;
            }
        }
        [XmlElement]
        public string ErrorCause
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this._errorCause;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                this._errorCause = value;
            }
        }
        [XmlElement]
        public string ErrorDescription
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return this._errorDescription;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                this._errorDescription = value;
            }
        }
        [XmlArray]
        public System.Collections.Generic.List<string> Attachments
        {
            get
            {
                return this._attachments;
            }
            set
            {
                this._attachments = value;
            }
        }
        public string SampleFileSourcePath
        {
            get
            {
                return this._sampleFileSourcePath;
            }
            set
            {
                this._sampleFileSourcePath = value;
            }
        }
        public string SampleFilePath
        {
            get
            {
                return this._sampleFilePath;
            }
            set
            {
                this._sampleFilePath = value;
            }
        }
        [XmlElement]
        public string FilePosition
        {
            get
            {
                return this._filePosition;
            }
            set
            {
                this._filePosition = value;
            }
        }
        [XmlElement]
        public string TimeStamp
        {
            get
            {
                return this._timeStamp;
            }
            set
            {
                this._timeStamp = value;
            }
        }
        [XmlElement]
        public int SampleSize
        {
            get
            {
                return this._sampleSize;
            }
            set
            {
                this._sampleSize = value;
            }
        }
        [XmlElement]
        public SupportInfoDevice InfoDevice
        {
            get
            {
                return this._infoDevice;
            }
            set
            {
                this._infoDevice = value;
            }
        }
        public bool VerifiedByCustomer
        {
            get
            {
                return this._verifiedByCustomer;
            }
            set
            {
                this._verifiedByCustomer = value;
            }
        }

        #endregion
        #region Initialization

        /// <summary>
        /// XmlSerializer uses this constructor in Load, and Load's catch uses it for the empty
        /// result.
        /// </summary>
        public SupportInfo() { }

        #endregion
    }
}

namespace TORBENIX.Gui.SupportData
{
	/// <summary>
	/// Static state shared across the GUI. NewSupReq must be set before any CollectDeviceFiles
	/// overload runs, and its InfoDevice too for the string-path overloads.
	/// </summary>
	internal class SupportRequestStore
	{
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public static System.Collections.Generic.List<TORBENIX.Gui._0BaseGuis.SupportInfo> SupportRequests;

        public static TORBENIX.Gui._0BaseGuis.SupportRequest CurSupReq { get; set; }

        public static TORBENIX.Gui._0BaseGuis.SupportInfo NewSupReq { get; set; }
	}
}
