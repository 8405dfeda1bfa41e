using System.IO;
using System.Threading;
using TORBENIX.AppLogic;
using TORBENIX.Basics;
using TORBENIX.Conversion;
using TORBENIX.Function;
using TORBENIX.Projects;
using TORBENIX.TS;

namespace TORBENIX.ProcessForm
{
    /// <summary>
    /// What the recordings list runs on a recording through the runner: the format scan, with the
    /// demux of its streams while TSParser.DemuxOnFormatCheck is set, and the download of a media
    /// server's recording.
    /// </summary>
    public class VideoTrackFormCheckExtension
    {
        public delegate void UpnpDownloadInfoFunc(long totalRead, long totalLength);

        private static SchedulerTicket upnpDownload;
        private static long upnpLength;

        /// <summary>
        /// False when the recording's format changes. The demux writes the streams into the
        /// output folder; the recording stays the file the functions work on.
        /// </summary>
        public bool DoVideoTrackFormCheck(VideoTrack track)
        {
            bool allowed = Run(track, new FunctionFormatScan(), false) == "OK";
            if (TSParser.DemuxOnFormatCheck)
            {
                var streams = (VideoTrack)track.Clone();
                streams.ExportFormat = ExportFormats.DEMUX;
                Run(streams, new FunctionCutDemux(), null, Settings.OutputFolder, track.FileNameWithoutExtension);
            }
            return allowed;
        }

        /// <summary>
        /// Runs the function on the track alone and waits for it; its status text ("OK" when it
        /// succeeded).
        /// </summary>
        public static string Run(VideoTrack track, FunctionBase function, params object[] parameters)
        {
            // the track is given in a cut base of the function's own: the selection stays the user's
            function._cutBase = new CutBase(new VideoTrackList(track));
            TaskManager.Start(function.GetType().Name, function, SchedulerPrio.CUSTOM_MID1, parameters).Wait(Timeout.Infinite);
            return function.StatusMsg();
        }

        /// <summary>
        /// Starts the download of a media server's recording (FunctionUpnpDownload) through the
        /// runner; UpnpDownloadInfo reports its progress.
        /// </summary>
        public static SchedulerTicket StartUpnpDownload(string url, string destFilename, long targetSize)
        {
            upnpLength = targetSize;
            return upnpDownload = TaskManager.Start(Path.GetFileName(destFilename), new FunctionUpnpDownload(), SchedulerPrio.CUSTOM_MID2,
                null, url, destFilename, targetSize);
        }

        /// <summary>
        /// Reports the bytes of the running download until it ends.
        /// </summary>
        public void UpnpDownloadInfo(UpnpDownloadInfoFunc info)
        {
            SchedulerTicket ticket = upnpDownload;
            if (ticket == null)
                return;
            bool done;
            do
            {
                done = ticket.Wait(200);
                info((long)(ticket.Process.Progress() * upnpLength), upnpLength);
            }
            while (!done);
        }
    }
}
