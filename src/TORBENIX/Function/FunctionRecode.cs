/*
 * Re-encodes video tracks one at a time. Each track is cut by the base class's cut job, and the
 * cut is then handed to a native encoder with the resolution, crop, data rate and encoder mode
 * taken from a RecodeProfileSetting. The cut file is deleted afterwards. TrackRun relies on the
 * profile, codec and demo flag that ReadParameter stores in fields, so ReadParameter has to run
 * first. Bitrate serves both TrackRun and EstimatedSize, so the rate handed to the encoder and the
 * size forecast come from one formula. The rest declares native functions imported from two DLLs,
 * delegate types for native function pointers, and the numeric constants that go with them.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Xml.Serialization;
using TORBENIX.Projects;
using TORBENIX.Conversion;
using System.Windows.Forms;
using System.IO;
using StandIns.Recode;

namespace TORBENIX.Function
{
    /// <summary>
    /// Uses the inherited _cutBase job to produce the cut that each track is encoded from.
    /// </summary>
    public class FunctionRecode : FunctionCutBase
    {
        #region CONST
        public const string DVDRECODE = "DVDRECODE";
        public const string BD_PROFILE = "Blu-Ray Profile";

        /// <summary>
        /// Numbers for the encoder's output codec. Their values 0, 1 and 2 equal
        /// RecodeProfileSetting.CODEC_TYPE MPEG2, H264 and H265, which is why ReadParameter can
        /// cast the profile's CodecType straight to one of them.
        /// </summary>
        public const int CODEC_MPEG2 = 0;
        public const int CODEC_H264 = 1;
        public const int CODEC_H265 = 2;

        #region H264 EncoderMode
        /// <summary>
        /// TrackRun maps ENCODING_MODE onto these numbers rather than passing the enum as it is:
        /// CQT (enum 1) goes to 1, CBR (enum 2) goes to 0, and VBR (enum 0) goes to 2.
        /// </summary>
        private const int H264_Encode_CBR = 0;           //constant bitrate
        private const int H264_Encode_CQT = 1;           //constant quality
        private const int H264_Encode_VBR = 2;            //variable bitrate
        private const int H264_Encode_TQM = 3;            //target quality

        private const int HEVC_CBR = 0;           //constant bitrate
        private const int HEVC_CQT = 1;           //constant quality
        private const int HEVC_VBR = 2;            //variable bitrate
        private const int HEVC_CRF = 3;            //target quality
        #endregion

        #region H264 Profile
        /// <summary>
        /// Numbers for the encoder's profile argument; TrackRun passes H264_MAIN (2) for every
        /// encode, whatever the codec.
        /// </summary>
        public const int H264_BASELINE = 0;
        public const int H264_CIF = 1;
        public const int H264_MAIN = 2;
        public const int H264_SVCD = 3;
        public const int H264_D1 = 4;
        public const int H264_HIGH = 5;
        public const int H264_DVD = 6;
        public const int H264_HD_DVD = 7;
        public const int H264_BD = 8;
        public const int H264_BD_HDMV = 9;
        public const int H264_PSP = 10;
        public const int H264_HDTV_720p = 11;
        public const int H264_HDTV_1080i = 12;
        public const int H264_iPOD = 13;
        public const int H264_AVCHD = 14;
        public const int H264_iPOD_640x480 = 15;
        public const int H264_1SEG = 16;
        public const int H264_INTRA_HIGH_10 = 17;
        public const int H264_INTRA_CLASS_50 = 18;
        public const int H264_INTRA_CLASS_100 = 19;
        public const int H264_PSP_480x270 = 20;
        public const int H264_PSP_640x480 = 21;
        public const int H264_DIVX = 22;
        public const int H264_FLASH_LOWRES = 23;
        public const int H264_FLASH_HIGHRES = 24;
        public const int H264_3GP = 25;
        public const int H264_SILVERLIGHT = 26;
        public const int H264_DVB_SD = 27;
        public const int H264_DVB_HD = 28;
        public const int H264_IPTV_480i = 30;
        public const int H264_IPTV_720p = 31;
        public const int H264_IPTV_1080i = 32;
        public const int H264_INTRA_CLASS_50_RP2027 = 33;
        public const int H264_INTRA_CLASS_100_RP2027 = 34;
        public const int H264_iPAD = 35;
        public const int H264_PIFF = 36;
        public const int H264_IIS_SMOOTHSTREAMING = 37;
        public const int H264_RESERVED = 38;
        public const int H264_DPS_L1 = 39 ;
        public const int H264_DPS_L2 = 40 ;
        public const int H264_DPS_L3 = 41;
        public const int H264_DPS_L4 = 42 ;
        public const int H264_DPS_L5 = 43 ;
        public const int H264_DPS_L6 = 44 ;
        public const int H264_DPS_L7 = 45;
        public const int H264_DPS_L8 = 46;
        public const int H264_DPS_L9 = 47;
        public const int H264_DPS_TPT = 48;
        public const int H264_DPS_HEMT_L1 = 49;
        public const int H264_DPS_HEMT_L2 = 50 ;
        public const int H264_DPS_HEMT_L3 = 51 ;
        public const int H264_DPS_HEMT_L4 = 52;
        public const int H264_DPS_HEMT_L5 = 53;
        public const int H264_DPS_HEMT_L6 = 54;
        public const int H264_DPS_HEMT_L7 = 55;
        public const int H264_DPS_HEMT_L8 = 56;
        public const int H264_DPS_HEMT_L9 = 57;
        public const int H264_DPS_HEMT_L10 = 58 ;
        public const int H264_DPS_HEMT_L11 = 59;
        public const int H264_DPS_LEM_L1 = 60 ;
        public const int H264_DPS_LEM_L2 = 61 ;
        public const int H264_DPS_LEM_L3 = 62 ;
        public const int H264_HD_DVD_BD_MV = 64;
        public const int H264_ULTRAVIOLET_PD_L1 = 65;
        public const int H264_ULTRAVIOLET_PD_L2 = 66;
        public const int H264_ULTRAVIOLET_PD_L3 = 67;
        public const int H264_ULTRAVIOLET_SD_L1 = 68;
        public const int H264_ULTRAVIOLET_SD_L2 = 69;
        public const int H264_ULTRAVIOLET_HD_L1 = 70;
        public const int H264_ULTRAVIOLET_HD_L2 = 71;
        public const int H264_INTRA_CLASS_200_RP2027 = 72;
        public const int H264_XAVC_INTRA_CBG = 73;
        public const int H264_XAVC_INTRA_VBR = 74;
        public const int H264_AVCHD_20 = 75;

        #endregion

        #region HEVC MainProfile
        private const int HEVC_MULTI = -1;
        private const int HEVC_MAIN = 0;
        private const int HEVC_MAIN_10 = 1;
        private const int HEVC_IQSV = 2;
        private const int HEVC_4K_LIVE = 3;
        private const int HEVC_4K = 4;
        private const int HEVC_4K_10 = 5;
        private const int HEVC_4K_LIVE_10 = 6;
        #endregion

        #region MuxConstant

        private const int MCPROFILE_DIVXHEVC_720P = 34561;
        private const int MCPROFILE_DIVXHEVC_1080P = 34562;
        private const int MCPROFILE_DIVXHEVC_4K = 34563;
        private const int MCPROFILE_DIVXHEVC_4K10 = 34566;
        public const int MCPROFILE_DVD = 4112;

        public const int MCPROFILE_DVB = 4128;

        public const int MCPROFILE_BD_HDMV = 12289;

        public const int MCPROFILE_PSP = 16384;

        public const int MCPROFILE_IPAD = 20496;

        public const int MCPROFILE_PIFF = 25344;

        #endregion

        #region mct MediaConvert Type
        //mpeg1 audio
        public const int mctMPEG1A = 131;
        //ac3
        public const int mctAC3 = 150;
        public const int mctAC3_DDPlus = 151;
        //aac generic
        public const int mctAAC_Generic = 140;

        public const int mctMPEG2V = 3;
        public const int mctH264 = 10;

        public const int mctHEVC = 13;
        #endregion

        #region Perf control
        /// <summary>
        /// TrackRun does not map onto these scales: it passes the profile's CalculationDepth
        /// unchanged in the perf_quality position.
        /// </summary>
        public const int H264_PERF_FASTEST = 0;//FASTEST
        private const int H264_PERF_BALANCED = 9;//BALANCED
        public const int H264_PERF_BEST_Q = 15; //BEST-QUALITY

        public const int HEVC_PERF_FASTEST = 1;         //FASTEST
        private const int HEVC_PERF_FAST = 8;           //FAST
        private const int HEVC_PERF_BALANCED = 15;      //BALANCED
        private const int HEVC_PERF_BETTER_QUALITY = 20;//BETTER-QUALITY
        public const int HEVC_PERF_BEST_QUALITY = 30;   //BEST-QUALITY
        #endregion
        #endregion

        private IntPtr pDllRecode;
        /// <summary>
        /// Set by ReadParameter; TrackRun reads every encoder setting from it.
        /// </summary>
        private RecodeProfileSetting _profile;
        /// <summary>
        /// The cut that TrackRun encodes from; it is deleted once the encoder returns.
        /// </summary>
        private string _videoInput;
        /// <summary>
        /// The encoded output file; on success it becomes the track's only output file.
        /// </summary>
        private string _newH264File;
        /// <summary>
        /// Data rate in bit/s from the last TrackRun, computed by Bitrate.
        /// </summary>
        private int _bitrate;
        private int _codec;
        /// <summary>
        /// Passed as the encoder's second argument, the _add_demo_logo parameter of DoEncodeHD5.
        /// </summary>
        private bool _useRecodeInDemoMode;

        private Dictionary<long, List<string>> _pidFilename;

        /// <summary>
        /// [3] the profile; [4] the codec, else the profile's.
        /// </summary>
        protected override bool ReadParameter(params object[] parameter)
        {
            // The base class reads its own entries first; this class uses only index 3 and, when
            // present, index 4.
            base.ReadParameter(parameter);
            this._profile = (RecodeProfileSetting)parameter[3];
            // Example: with no fifth entry and a profile whose CodecType is H265, _codec becomes 2
            // (CODEC_H265).
            this._codec = parameter.Length > 4 ? (int)parameter[4] : (int)this._profile.CodecType;
            // The program runs unlicensed (its licence check always refuses), so the encoder
            // adds its demo logo.
            this._useRecodeInDemoMode = true;
            // Never returns false; an entry at index 3 or 4 of the wrong type throws
            // InvalidCastException instead.
            return true;
        }

        protected override bool TracksSetup(VideoTrackList tracks)
        {
            // Sets the inherited output-folder-link flag and keeps every track.
            this._showOutputFolderLink = true;
            return true;
        }

        /// <summary>
        /// Cuts the track, then encodes the cut with the profile's values into the output folder,
        /// in the profile's file format; the cut is removed.
        /// </summary>
        protected override bool TrackRun(VideoTrack track)
        {
            // Limits the cut job to this one track, so its output file is at OutputFiles[0].
            this._cutBase.VideoTracks.Clear();
            this._cutBase.VideoTracks.Add(track);
            if (!this._cutBase.Run())
                return false;

            this._videoInput = track.OutputFiles[0];
            // The extension is the FileFormat name in lower case: MP4 gives ".mp4", TS ".ts" and
            // M2TS ".m2ts".
            this._newH264File = FileEx.GetOutputFilename(track, this._outputBaseFolder, this._filename, null,
                "." + this._profile.FileFormat.ToString().ToLowerInvariant(), null);
            Directory.CreateDirectory(this._outputBaseFolder);

            // A width or height of 0, or a height of -2 when KeepRatio is set, is not positive, so
            // Bitrate counts it as 720 or 576.
            int width = this._profile.KeepResolution ? 0 : this._profile.ResolutionX;
            int height = this._profile.KeepResolution ? 0 : (this._profile.KeepRatio ? -2 : this._profile.ResolutionY);
            // A track without a positive frame rate is encoded at 25 fps; the same rate is given
            // as both input and output rate.
            double frameRate = track.FormatMainMpegFrameRate > 0 ? track.FormatMainMpegFrameRate : 25;
            // Example: KeepRatio on, ResolutionX 1280, 25 fps, MIDDLE data rate: 1280 × 576 × 25 /
            // 36 = 512,000 bit/s.
            this._bitrate = Bitrate(this._profile, width, height, frameRate);
            int mode = this._profile.EncodingMode == RecodeProfileSetting.ENCODING_MODE.CQT ? H264_Encode_CQT
                : this._profile.EncodingMode == RecodeProfileSetting.ENCODING_MODE.CBR ? H264_Encode_CBR : H264_Encode_VBR;

            // The 23 arguments line up one to one with the parameters of the DoEncodeHD5 delegate
            // below. The log goes to the temp folder as the output's name plus ".log", for example
            // "film.mp4.log". Input codec and size are passed as 0. Auto crop sends 0 for all four
            // crop sides. The quantizer is 18 + 4 × Quality, so Quality 3 gives 30.
            int result = Encoder.DoEncodeHD5(Path.Combine(Path.GetTempPath(), Path.GetFileName(this._newH264File) + ".log"), this._useRecodeInDemoMode, this._videoInput, 0, 0, 0, frameRate,
                this._newH264File, this._codec, frameRate, width, height, 1, 1,
                this._profile.UseAutoCrop ? 0 : this._profile.CropLeft, this._profile.UseAutoCrop ? 0 : this._profile.CropTop,
                this._profile.UseAutoCrop ? 0 : this._profile.CropRight, this._profile.UseAutoCrop ? 0 : this._profile.CropBottom,
                H264_MAIN, mode, this._bitrate, 18 + 4 * this._profile.Quality, this._profile.CalculationDepth);
            // Runs before the result check, so the cut is removed whether or not the encode
            // succeeded.
            File.Delete(this._videoInput);
            if (result != 0)
                return false;

            // The track now points at the encoded file instead of the deleted cut.
            track.VideoFilename = this._newH264File;
            track.OutputFiles = new List<string> { this._newH264File };
            return true;
        }

        /// <summary>
        /// The data rate of the profile in bit/s: its own (kbit/s) when set by hand, else the
        /// pixels a second of the output (720x576 when it keeps the source's) over the divisor of
        /// its data rate mode.
        /// </summary>
        public static int Bitrate(RecodeProfileSetting profile, int width, int height, double frameRate)
        {
            // Manual values are in kbit/s: 4000 gives 4,000,000 bit/s.
            if (profile.DataRateMode == RecodeProfileSetting.DATARATE_MODE.MANUAL)
                return profile.DataRateManValue * 1000;
            // A size that is 0 or negative falls back to 720 wide or 576 high; for example, 720 ×
            // 576 × 25 = 10,368,000 pixels a second.
            double pixels = (width > 0 ? width : 720) * (height > 0 ? height : 576) * frameRate;
            // MANUAL (0) has already returned above, so the divisor is one of 133, 57, 36, 22 or
            // 14. The cast truncates: 10,368,000 / 133 gives 77,954.
            return (int)(pixels / (int)profile.DataRateMode);
        }

        /// <summary>
        /// The bytes the tracks take when encoded with the profile (none without a profile).
        /// </summary>
        public static long EstimatedSize(RecodeProfileSetting profile, VideoTrackList tracks)
        {
            // Tracks without a Duration add nothing, and a null profile gives 0.
            long size = 0;
            foreach (var track in tracks)
                if (profile != null && track.Duration != null)
                    size += CalculateBitrateToSize.GetSize(Bitrate(profile, profile.KeepResolution ? 0 : profile.ResolutionX, profile.KeepResolution ? 0 : profile.ResolutionY, 25),
                        track.Duration.ToTimeSpan().TotalMilliseconds * 1000);
            return size;
        }

        /// <summary>
        /// Win32 functions from kernel32 for the process's standard handles and console.
        /// </summary>
        [DllImport("Kernel32.dll", SetLastError = true)]
        public static extern int SetStdHandle(int device, IntPtr handle);

        [DllImport("Kernel32.dll")]
        private static extern bool AllocConsole();

        /// <summary>
        /// Native functions called with the C calling convention, their strings marshalled as ANSI
        /// C strings; each returns an int.
        /// </summary>
        [DllImport("mpeg_muxer_x64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
#pragma warning disable 1591
        public static extern int DoMux(
            [MarshalAs(UnmanagedType.LPStr)] string logfile,
            int mux_profile, [MarshalAs(UnmanagedType.LPStr)] 
            string output_file, [MarshalAs(UnmanagedType.LPStr)] 
            string video_file, 
            int bitrate, 
            int type, 
            int n_audio_tracks, 
            [MarshalAs(UnmanagedType.LPStr)]string audio_file1, 
            int audio_type1, 
            [MarshalAs(UnmanagedType.LPStr)] string audio_file2, 
            int audio_type2, 
            [MarshalAs(UnmanagedType.LPStr)] string audio_file3, 
            int audio_type3, 
            [MarshalAs(UnmanagedType.LPStr)] string audio_file4, 
            int audio_type4);


        [DllImport("multiCoder_x64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int Mp2AacEnc(
            [MarshalAs(UnmanagedType.LPStr)]string in_file,
            [MarshalAs(UnmanagedType.LPStr)]string aac_file,
            int bitrate);

        [DllImport("multiCoder_x64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int Ac32AacEnc(
            [MarshalAs(UnmanagedType.LPStr)]string in_file,
            [MarshalAs(UnmanagedType.LPStr)]string aac_file,
            int bitrate, bool noDownMix);

        [DllImport("multiCoder_x64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int Aac2Ac3(
                [MarshalAs(UnmanagedType.LPStr)]string inFile,
                [MarshalAs(UnmanagedType.LPStr)]string outFile,
                int num_channels,
           int sample_rate);

        [DllImport("multiCoder_x64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int Ac32Ac3(
            [MarshalAs(UnmanagedType.LPStr)]string inFile,
            [MarshalAs(UnmanagedType.LPStr)]string outFile);

        [DllImport("multiCoder_x64.dll", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        public static extern int Mp2Ac3(
            [MarshalAs(UnmanagedType.LPStr)]string inFile,
            [MarshalAs(UnmanagedType.LPStr)]string outFile);
#pragma warning restore 1591
        /// <summary>
        /// Delegate types for native function pointers, with the C calling convention and ANSI
        /// strings.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate void CancelEncoding();

        /// <summary>
        /// The parameter order that the call in TrackRun follows, argument for argument.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate int DoEncodeHD5(
            [MarshalAs(UnmanagedType.LPStr)] string logfile,
            bool _add_demo_logo,
            [MarshalAs(UnmanagedType.LPStr)] string in_file_v,
            int _codec_input,
            int _in_width,
            int _in_height,
            double _in_frame_rate,
            [MarshalAs(UnmanagedType.LPStr)] string out_file,
            int _codec_output,
            double _out_frame_rate,
            int _out_width,
            int _out_height,
            int sar_width,
            int sar_height,
            int _crop_x,
            int _crop_y,
            int crop_right,
            int crop_buttom,
            int _out_vid_profile,
            int encoderMode,
            int bitrate,
            int quant_parameterI,
            int perf_quality);

        [UnmanagedFunctionPointer(CallingConvention.Cdecl, CharSet = CharSet.Ansi)]
        private delegate int GetCurrentFrame();
    }
}
