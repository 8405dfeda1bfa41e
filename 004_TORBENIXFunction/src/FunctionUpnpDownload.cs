using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using TORBENIX.Basics;
using TORBENIX.ControlLogic;
using TORBENIX.Conversion;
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
        /// Whole number of 188-byte TS packets (902,400 bytes), so a read never ends partway
        /// through a packet.
        /// </summary>
        private const int bufferMaxSize = 188 * 4800;
        
        private TorbenixProcessStatus _status;
        private string _statusMsg;
        private double _process;

        protected bool _canceled;

        protected string _downloadUrl;
        protected string _destFilename;
        protected long _targetSize;

        // Progess
        protected IProgress _progessInterface;

        protected WebClient _webClient;

        // Check Logic
        #region Check Logic
        protected int TsPaketSize;
        /// <summary>
        /// Last continuity counter per PID, used to detect missing packets in the downloaded
        /// stream.
        /// </summary>
        protected Dictionary<long, short> _pidOrginalCountineCounter;
        protected Dictionary<long, PesErrorCheck> _pesErrorCheck;
        protected Dictionary<long, AudioCheckSilence> audioCheckSilence;
        protected Timestamp firstAudioPts;
        protected Timestamp lastTpPts;
        protected Timestamp ptsAdd;
        protected long fileTpCount;
        protected ErrorScan errorScan;
        protected byte[] singleTpData;
        protected List<long> _errorPosition;
        
        private BinaryWriter writer;
        #endregion

        /// <summary>
        /// Static, so it is shared by every instance; it guards the worker flags and the buffers
        /// below.
        /// </summary>
        private static Object lock_obj = new Object();
        private bool workerCloseWorker;
        private bool workerStartNewCheck;
        private bool workerCheckDone;
        private byte[] buffer;
        private byte[] tempBuffer;
        /// <summary>
        /// Bytes left over in tempBuffer between reads; tempAbsPos is their position in the file.
        /// </summary>
        private int tempDataLen;
        private long tempAbsPos;
    }
}
