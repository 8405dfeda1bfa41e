using System.Collections.Generic;
using TORBENIX.AppLogic;
using TORBENIX.Basics;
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
        /// The PIDs with continuity counter errors between the two bytes, each once; returns each
        /// damaged packet as an error area, at its time from the first PCR.
        /// </summary>
        public List<ErrorArea> CaptureErrorPids(string file, long startByte, long endByte, out List<long> errorPids)
        {
            errorPids = new List<long>();
            var errors = new List<ErrorArea>();
            var last = new Dictionary<int, int>();
            long firstPcr = -1, ticks = 0;
            using (var reader = new TSreader(file, startByte, endByte))
                while (reader.Next() && SchedulerTicket.WaitIfPaused())
                {
                    if (reader.Pcr >= 0)
                    {
                        firstPcr = firstPcr < 0 ? reader.Pcr : firstPcr;
                        ticks = (reader.Pcr - firstPcr) * 10 / 27;
                    }
                    if (reader.Pid == 0x1FFF || !reader.HasPayload)
                        continue;
                    int previous;
                    if (last.TryGetValue(reader.Pid, out previous) && reader.ContinuityCounter != ((previous + 1) & 0x0F))
                    {
                        if (!errorPids.Contains(reader.Pid))
                            errorPids.Add(reader.Pid);
                        var at = new Timestamp { Ticks = ticks };
                        errors.Add(new ErrorArea { Name = "PID 0x" + reader.Pid.ToString("X"), Begin = reader.Position, BeginTimestamp = at, EndTimestamp = at, PidList = new List<long> { reader.Pid } });
                    }
                    last[reader.Pid] = reader.ContinuityCounter;
                }
            return errors;
        }
    }
}
