using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using TORBENIX.AppLogic._0Basics._4Various;
using TORBENIX.Basics;
using TORBENIX.Function;
using TORBENIX.Projects;
using TORBENIX.Gui.SupportData;

namespace TORBENIX.Gui._0BaseGuis
{
	/// <summary>
	/// The support request's wizard steps that name no window: the checks of its input, the
	/// collecting of the archive, its sending (queued when it fails) and the saved requests.
	/// </summary>
	internal partial class SupportHelper
	{
		/// <summary>
		/// What the customer chose to add, as SupportInfo.Attachments names it.
		/// </summary>
		internal const string ProjectFile = "Project File";
		internal const string Screenshot = "Screenshot";
		internal const string SystemInformation = "System Information";
		internal const string DeviceInformation = "Device Information";
		internal const string SampleFile = "Sample File";

		/// <summary>
		/// A description shorter than this is refused as too lazy to help.
		/// </summary>
		internal const int MinDescriptionLength = 30;

		private bool isCancelled;

		/// <summary>
		/// The folder of the saved requests, beside the queued one.
		/// </summary>
		internal static string SupportRequestsFolder
		{
			get { return Path.GetDirectoryName(TMStorage.TorleraSupportFolderPath) + Path.DirectorySeparatorChar; }
		}

		internal static bool IsEmailAddress(string text)
		{
			return Regex.IsMatch(text, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
		}

		internal static bool IsLazyDescription(string text)
		{
			return text.Trim().Length < MinDescriptionLength;
		}

		/// <summary>
		/// Writes the archive of the new request (SupportRequestStore.NewSupReq): the logs and the
		/// configuration, what its Attachments name, and last the request's data itself. The
		/// interim callback gets each step's number and the count of steps.
		/// </summary>
		internal bool Collect(Project project, Action<int, int> interim)
		{
			SupportInfo info = SupportRequestStore.NewSupReq;
			List<Action> steps = new List<Action> { CollectLogfiles, CollectConfigFile };
			if (info.Attachments.Contains(ProjectFile))
			{
				steps.Add(() =>
				{
					// Without a project (or its autosave) the request notes it, as it does the system information.
					try { CollectProjectFiles(project); }
					catch (Exception ex) { info.Attachments.Add(ProjectFile + " left out: " + ex.Message); }
				});
				if (project != null) steps.Add(() => CollectMenufiles(project));
			}
			if (info.Attachments.Contains(Screenshot)) steps.Add(CollectScreenshot);
			if (info.Attachments.Contains(SystemInformation)) steps.Add(CollectSystemInformation);
			if (info.Attachments.Contains(DeviceInformation)) steps.Add(() => CollectDeviceFiles(info.SampleFileSourcePath, info.SampleSize));
			if (info.Attachments.Contains(SampleFile)) steps.Add(() => CollectSampleFile(info.SampleFileSourcePath, 0, info.SampleSize));
			steps.Add(CollectSupportInfo);

			Open(info);
			try
			{
				for (int i = 0; i < steps.Count; i++)
				{
					interim(i + 1, steps.Count);
					steps[i]();
				}
				return true;
			}
			catch (Exception ex)
			{
				Messages.logger.Error("Collecting the support request failed: " + ex);
				return false;
			}
			finally
			{
				Close();
			}
		}

		/// <summary>
		/// Sends the collected archive; one that could not be sent, and was not cancelled, is
		/// queued and sent at the next start.
		/// </summary>
		internal bool Transmit()
		{
			DataTransmitter.Progress += OnFtp_Progress;
			try
			{
				if (UploadSupportRequest())
					return true;
			}
			finally
			{
				DataTransmitter.Progress -= OnFtp_Progress;
			}
			if (!IsCancelled)
			{
				Directory.CreateDirectory(SupportRequestsFolder);
				File.Copy(SupportFilePath, SupportRequestFilePath, true);
			}
			return false;
		}

		/// <summary>
		/// Sends the queued request (at start, through LoadingWnd); once sent, it is removed.
		/// </summary>
		internal static void TransmitPendingRequest()
		{
			DataTransmitter.Progress += OnFtp_ProgressStatic;
			try
			{
				if (UploadSupportRequest(SupportRequestFilePath))
					RemovePendingRequest();
			}
			finally
			{
				DataTransmitter.Progress -= OnFtp_ProgressStatic;
			}
		}

		/// <summary>
		/// Saves the new request for the overview, with its archive, and counts it, so the next
		/// request gets an archive of its own.
		/// </summary>
		internal SupportRequest SaveRequest(string version)
		{
			SupportInfo info = SupportRequestStore.NewSupReq;
			string title = info.ErrorDescription.Split('\n')[0].Trim();
			SupportRequest request = new SupportRequest(DateTime.Now, version, version, title, info.ErrorDescription, info.SampleFileSourcePath, info.CustomerEmail);
			request.ZipFilename = Path.ChangeExtension(request.XmlFilename, ".supreq");
			request.ListItemTitle = request.CreationTime.ToString("g") + "  " + title;
			Directory.CreateDirectory(SupportRequestsFolder);
			File.Copy(SupportFilePath, request.ZipFilename, true);
			request.Save(request.XmlFilename);
			Configuration.SupportFileId = Configuration.SupportFileId + 1;
			return request;
		}
	}

	/// <summary>
	/// What the support request uses where it has no data: an empty request, and the length that
	/// marks a recording's name that holds no segment number.
	/// </summary>
	internal static class DesignHelper
	{
		internal static SupportInfo SupportInfo
		{
			get { return new SupportInfo(); }
		}

		internal const long FileLength = -1;
	}
}
