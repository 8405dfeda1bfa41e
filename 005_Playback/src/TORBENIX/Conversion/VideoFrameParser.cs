using System.Collections.Generic;
using TORBENIX.AppLogic;
using TORBENIX.Projects;
using TORBENIX.TS;

namespace TORBENIX.Conversion
{
    /// <summary>
    /// Reads the frames of a device's recordings: key frames, and the PIDs whose packets are
    /// missing or repeated (continuity counter errors).
    /// </summary>
    public class VideoFrameParser
    {
        private static readonly Dictionary<int, VideoFrameParser> parsers = new Dictionary<int, VideoFrameParser>();

        public static VideoFrameParser GetFrameParser(int deviceType)
        {
            lock (parsers)
            {
                VideoFrameParser parser;
                if (!parsers.TryGetValue(deviceType, out parser))
                    parsers[deviceType] = parser = new VideoFrameParser();
                return parser;
            }
        }

        /// <summary>
        /// Finds the first key frame (an MPEG-2 I picture) of the track: the number of its packet
        /// from the start byte and its PID; -1 for both when there is none.
        /// </summary>
        public void ActiveCaptureKeyFrames(VideoTrack track, out int startRecId, out int startStrId, bool fromStart)
        {
            startRecId = startStrId = -1;
            int number = 0;
            using (var reader = new TSreader(track.VideoFilename, fromStart ? track.StartByte : 0, track.EndByte))
                for (; reader.Next(); number++)
                {
                    var p = reader.Packet;
                    for (int i = reader.PayloadStart; i + 5 < TSreader.PacketSize; i++)
                        if (p[i] == 0 && p[i + 1] == 0 && p[i + 2] == 1 && p[i + 3] == 0 && ((p[i + 5] >> 3) & 7) == 1)
                        {
                            startRecId = number;
                            startStrId = reader.Pid;
                            return;
                        }
                }
        }

        /// <summary>
        /// The PIDs that the track uses, for the scan of its errors.
        /// </summary>
        public void SelectYourMethod(VideoTrack track)
        {
            var pids = new List<long>();
            using (var reader = new TSreader(track.VideoFilename, track.StartByte, track.EndByte))
                while (reader.Next())
                    if (reader.Pid != 0x1FFF && !pids.Contains(reader.Pid))
                        pids.Add(reader.Pid);
            track.CutPidUsed = pids;
        }

        /// <summary>
        /// The PIDs with continuity counter errors between the two bytes, each once.
        /// </summary>
        public void CaptureErrorPids(string file, long startByte, long endByte, out List<long> errorPids)
        {
            errorPids = new List<long>();
            var last = new Dictionary<int, int>();
            using (var reader = new TSreader(file, startByte, endByte))
                while (reader.Next() && SchedulerTicket.WaitIfPaused())
                {
                    if (reader.Pid == 0x1FFF || !reader.HasPayload)
                        continue;
                    int previous;
                    if (last.TryGetValue(reader.Pid, out previous) && reader.ContinuityCounter != ((previous + 1) & 0x0F)
                        && !errorPids.Contains(reader.Pid))
                        errorPids.Add(reader.Pid);
                    last[reader.Pid] = reader.ContinuityCounter;
                }
        }
    }
}
