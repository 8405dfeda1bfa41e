/*
 * Downloads a file from a URL to disk and checks it, as it arrives, as an MPEG transport stream.
 * Start does the whole job synchronously. Each chunk read from the WebClient stream is written
 * first and then given to CheckData, which joins packets across chunk borders and passes each one
 * to CheckPacket. CheckPacket tests continuity, PES and audio silence, and PAT packets add to the
 * set of PMT PIDs that are left out of the PES checks. Cancel, TryToPause and TryToResume act from
 * another thread through the _canceled flag and the pause gate. The ITorbenixProcess methods read
 * back the status, progress and error positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Threading;
using TORBENIX.Basics;
using TORBENIX.ControlLogic;
using TORBENIX.Conversion;
using TORBENIX.TS;
using System.Runtime.CompilerServices;

namespace TORBENIX.Function
{
    /// <summary>
    /// This class represents a Torbenix Prozess which is responsible to download
    /// a Video from a knowing Uri.
    /// </summary>
    public class FunctionUpnpDownload : ITorbenixProcess
    {
        /// <summary>
        /// A whole number of packets, but a read can return fewer bytes, so CheckData still has to
        /// handle partial packets.
        /// </summary>
        private const int bufferMaxSize = TSreader.PacketSize * 4800;
        
        private TorbenixProcessStatus _status;
        private string _statusMsg;
        private double _progress;

        /// <summary>
        /// Set by Cancel from another thread; the read loop checks it before each read.
        /// </summary>
        protected bool _canceled;

        protected string _downloadUrl;
        protected string _destFilename;
        protected long _targetSize;

        // Progess
        protected IProgress _progressInterface;

        protected WebClient _webClient;

        /// <summary>
        /// Closed while the download is paused; the read loop waits at it.
        /// </summary>
        private readonly ManualResetEvent _pauseGate = new ManualResetEvent(true);

        // Check Logic
        #region Check Logic
        protected int TsPaketSize;
        /// <summary>
        /// Holds the last 4-bit continuity counter seen on each PID.
        /// </summary>
        protected Dictionary<long, short> _pidContinuityCounter;
        protected Dictionary<long, PesErrorCheck> _pesErrorCheck;
        protected Dictionary<long, AudioCheckSilence> audioCheckSilence;
        protected Timestamp firstAudioPts;
        protected Timestamp lastTpPts;
        protected Timestamp ptsAdd;
        /// <summary>
        /// Counts the whole packets checked so far.
        /// </summary>
        protected long fileTpCount;
        protected ErrorScan errorScan;
        protected byte[] singleTpData;
        /// <summary>
        /// The same list object as errorScan.Positions, so ReturnValue shows entries as soon as
        /// they are added.
        /// </summary>
        protected List<long> _errorPosition;
        /// <summary>
        /// The PIDs of the PMTs, read from the PAT: their packets carry sections, not PES.
        /// </summary>
        protected HashSet<long> _pmtPids;
        
        private BinaryWriter writer;
        #endregion

        private static Object lock_obj = new Object();
        private bool workerCloseWorker;
        private bool workerStartNewCheck;
        private bool workerCheckDone;
        private byte[] buffer;
        /// <summary>
        /// Holds the bytes of a packet that is not yet complete.
        /// </summary>
        private byte[] tempBuffer;
        /// <summary>
        /// The number of bytes already in tempBuffer, from 0 up to one less than a packet.
        /// </summary>
        private int tempDataLen;
        /// <summary>
        /// The byte offset in the file of the packet being assembled in tempBuffer.
        /// </summary>
        private long tempAbsPos;

        /// <summary>
        /// [0] the progress, [1] the URL, [2] the file to write, [3] the expected size in bytes
        /// (a boxed long; a download that ends short of it is an error). Downloads the file and
        /// checks each transport stream packet: continuity per PID, PES starts, and silence of the
        /// audio streams. The positions of the packets in error are the return value.
        /// </summary>
        public void Start(params object[] parameter)
        {
            try
            {
                this._progressInterface = parameter[0] as IProgress;
                this._downloadUrl = (string)parameter[1];
                this._destFilename = (string)parameter[2];
                // Unboxing needs a boxed long exactly; a boxed int throws InvalidCastException,
                // which the catch turns into Failed.
                this._targetSize = (long)parameter[3];
                this._status = TorbenixProcessStatus.RUNNING;

                this.TsPaketSize = TSreader.PacketSize;
                this._pidContinuityCounter = new Dictionary<long, short>();
                this._pesErrorCheck = new Dictionary<long, PesErrorCheck>();
                this.audioCheckSilence = new Dictionary<long, AudioCheckSilence>();
                this.errorScan = new ErrorScan();
                this._errorPosition = this.errorScan.Positions;
                this._pmtPids = new HashSet<long>();
                this.singleTpData = new byte[TsPaketSize];
                this.buffer = new byte[bufferMaxSize];
                this.tempBuffer = new byte[TsPaketSize];
                this.tempDataLen = 0;
                this.tempAbsPos = 0;
                this.fileTpCount = 0;

                this._webClient = new WebClient();
                long done = 0;
                using (Stream input = this._webClient.OpenRead(this._downloadUrl))
                using (this.writer = new BinaryWriter(File.Create(this._destFilename)))
                {
                    int read;
                    // WaitOne blocks while the download is paused. Cancel opens the gate, so a
                    // paused loop wakes and stops at the _canceled test before reading again. A
                    // read of 0 bytes means the stream has ended.
                    while (this._pauseGate.WaitOne() && !this._canceled && (read = input.Read(this.buffer, 0, this.buffer.Length)) > 0)
                    {
                        // Bytes are written before they are checked, so the file holds every byte,
                        // including packets in error.
                        this.writer.Write(this.buffer, 0, read);
                        this.CheckData(this.buffer, read);
                        done += read;
                        // Example: 50,000,000 of 200,000,000 bytes gives 0.25. A target size of 0
                        // reports 0, and extra bytes are capped at 1.0.
                        this._progress = this._targetSize > 0 ? Math.Min(1.0, (double)done / this._targetSize) : 0;
                        if (this._progressInterface != null)
                            this._progressInterface.Progress = this._progress;
                    }
                }
                // A cancelled download or a target of 0 never throws. A short one is reported as
                // Failed through the catch below, although the bytes received stay in the file.
                if (!this._canceled && done < this._targetSize)
                    throw new IOException(string.Format("The download ended after {0} of {1} bytes.", done, this._targetSize));
                this._status = this._canceled ? TorbenixProcessStatus.CANCELED : TorbenixProcessStatus.Finished;
                this._statusMsg = "OK";
            }
            catch (Exception e)
            {
                // Catches failures of every step, including bad parameters, network errors and
                // file errors.
                this._status = TorbenixProcessStatus.Failed;
                this._statusMsg = e.ToString();
            }
        }

        /// <summary>
        /// Checks the whole packets of the data; the bytes of a packet that the data ends in are
        /// kept for the next call.
        /// </summary>
        private void CheckData(byte[] data, int length)
        {
            int pos = 0;
            while (pos < length)
            {
                // Example with 188-byte packets: 100 bytes held and 50 left gives take 50. That
                // leaves 150 held, so the loop stops and keeps them for the next call.
                int take = Math.Min(TsPaketSize - tempDataLen, length - pos);
                Array.Copy(data, pos, tempBuffer, tempDataLen, take);
                tempDataLen += take;
                pos += take;
                if (tempDataLen < TsPaketSize)
                    break;
                // The packet is copied out, so tempBuffer can be refilled while CheckPacket works
                // on singleTpData.
                Array.Copy(tempBuffer, singleTpData, TsPaketSize);
                CheckPacket(singleTpData, tempAbsPos);
                tempAbsPos += TsPaketSize;
                tempDataLen = 0;
                fileTpCount++;
            }
        }

        private void CheckPacket(byte[] packet, long position)
        {
            // A missing 0x47 sync byte is logged with PID -1, because the PID bits can't be
            // trusted. The next packet is still read at the next fixed offset.
            if (packet[0] != 0x47)
            {
                errorScan.Add(position, -1);
                return;
            }
            // The 13-bit PID is the low 5 bits of byte 1 followed by byte 2; bytes 0x41 0x00 give
            // 256.
            long pid = ((packet[1] & 0x1F) << 8) | packet[2];
            // Null packets (0x1FFF) and packets without payload (bit 0x10 clear) are skipped.
            // Their continuity counter does not advance, so checking them would raise false
            // errors.
            if (pid == 0x1FFF || (packet[3] & 0x10) == 0)
                return;
            // With an adaptation field (bit 0x20), the payload follows the 4-byte header, the
            // length byte and that many bytes: length 7 gives 12. The value is capped at the
            // packet size.
            int payloadStart = (packet[3] & 0x20) != 0 ? Math.Min(TsPaketSize, 5 + packet[4]) : 4;

            short counter = (short)(packet[3] & 0x0F);
            short last;
            // The counter must be the last value plus one, modulo 16 (15 is followed by 0). The
            // first packet of a PID is not checked.
            if (_pidContinuityCounter.TryGetValue(pid, out last) && counter != ((last + 1) & 0x0F))
                errorScan.Add(position, pid);
            // Stored even after an error, so the check follows the new counter rather than
            // flagging every packet after a gap.
            _pidContinuityCounter[pid] = counter;

            // Only a PAT packet that starts a section (bit 0x40 of byte 1) is parsed.
            if (pid == 0 && (packet[1] & 0x40) != 0)
                ReadPat(packet, payloadStart);
            // PIDs below 0x20, and PMT PIDs, carry tables rather than PES, so the PES and audio
            // checks skip them.
            if (pid < 0x20 || _pmtPids.Contains(pid))
                return;
            PesErrorCheck pes;
            if (!_pesErrorCheck.TryGetValue(pid, out pes))
                _pesErrorCheck[pid] = pes = new PesErrorCheck();
            if (!pes.Check(packet, payloadStart))
                errorScan.Add(position, pid);

            // Marks a packet that starts a PES whose start code 00 00 01 is followed by a stream
            // id from 0xC0 to 0xDF, the MPEG audio ids: 0xC1 & 0xE0 gives 0xC0.
            bool audioStart = (packet[1] & 0x40) != 0 && payloadStart + 3 < TsPaketSize && packet[payloadStart] == 0
                && packet[payloadStart + 1] == 0 && packet[payloadStart + 2] == 1 && (packet[payloadStart + 3] & 0xE0) == 0xC0;
            AudioCheckSilence silence;
            // Silence tracking for a PID begins only at an audio PES start; after that, every
            // later packet of that PID is checked.
            if (audioCheckSilence.TryGetValue(pid, out silence))
                silence.Check(packet, payloadStart);
            else if (audioStart)
                (audioCheckSilence[pid] = new AudioCheckSilence()).Check(packet, payloadStart);
        }

        /// <summary>
        /// Notes the PMT PIDs of the programs that the PAT section in the packet lists.
        /// </summary>
        private void ReadPat(byte[] packet, int payloadStart)
        {
            if (payloadStart >= TsPaketSize)
                return;
            // Skips the pointer field: a pointer of 0 puts the section right after the pointer
            // byte.
            int section = payloadStart + 1 + packet[payloadStart];
            // The table id and the two section-length bytes must fit in the packet.
            if (section + 3 > TsPaketSize)
                return;
            // The 12-bit section length counts from the byte after it, and the 4 CRC bytes are
            // dropped. Example: a section at 5 with length 13 ends at 5 + 3 + 13 - 4 = 17, capped
            // at the packet end.
            int end = Math.Min(TsPaketSize, section + 3 + (((packet[section + 1] & 0x0F) << 8) | packet[section + 2]) - 4);
            // Program entries start 8 bytes into the section and take 4 bytes each. With the
            // section at 5 and the end at 17, i = 13 reads exactly one entry.
            for (int i = section + 8; i + 4 <= end; i += 4)
                if (((packet[i] << 8) | packet[i + 1]) != 0)
                    _pmtPids.Add(((packet[i + 2] & 0x1F) << 8) | packet[i + 3]);
        }

        /// <summary>
        /// The PIDs of the audio streams that were silent throughout.
        /// </summary>
        public List<long> SilentAudioPids()
        {
            // Lists only PIDs whose tracking began at an audio PES start.
            return audioCheckSilence.Where(a => a.Value.IsSilent).Select(a => a.Key).ToList();
        }

        public void Cancel()
        {
            this._canceled = true;
            // Opens the gate so that a paused read loop wakes up and sees the flag.
            this._pauseGate.Set();
        }

        public double Progress()
        {
            return this._progress;
        }

        public double ProgressRate()
        {
            // Always 1.0.
            return 1.0;
        }

        public TorbenixProcessStatus Status()
        {
            return this._status;
        }

        public string StatusMsg()
        {
            return this._statusMsg;
        }

        public object ReturnValue()
        {
            // Null until Start has run.
            return this._errorPosition;
        }

        public void TryToPause()
        {
            // The read in progress finishes; the loop then blocks at its next WaitOne.
            this._pauseGate.Reset();
        }

        public void TryToResume()
        {
            this._pauseGate.Set();
        }
    }
}
