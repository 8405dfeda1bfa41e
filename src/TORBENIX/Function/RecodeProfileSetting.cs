using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;
using TORBENIX.Projects;
using TORBENIX.Conversion;
using System.Runtime.CompilerServices;

namespace TORBENIX.Function
{
    /// <summary>
    /// DataMap Object
    /// </summary>
    public class RecodeProfileSettingList
    {
        public List<RecodeProfileSetting> List { get; set; }
    }


    /// <summary>
    /// One recode profile, saved as XML. Renaming members or enum values breaks profiles that were
    /// already saved.
    /// </summary>
    public class RecodeProfileSetting
    {
        #region AAC Mode
        public enum AAC_MODE
        {
            /// <summary>
            /// No Conversation from audiocodec
            /// </summary>
            NO_CONVERSION = 0,

            /// <summary>
            /// Aac Stereo 2 Channels
            /// </summary>
            AAC_2_0 = 1,

            /// <summary>
            /// Aac 5.1 Surround
            /// </summary>
            AAC_5_1 = 2
        }
        #endregion

        #region Codec Type
        public enum CODEC_TYPE
        {
            MPEG2 = 0,
            H264 = 1,
            H265 = 2,

            /// <summary>
            /// only for quickexport
            /// </summary>
            KeepVideo = 3
        }
        #endregion

        #region FILE_FORMAT
        public enum FILE_FORMAT
        {
            MP4 = 0,
            TS = 1,
            M2TS = 2
        }
        #endregion

        #region DataRate mode
        /// <summary>
        /// Apart from MANUAL, the numbers are divisors used to work out a data rate, so a larger
        /// value gives a lower rate (VERY_LOW is 133, VERY_HIGH is 14). They are not bitrates.
        /// </summary>
        public enum DATARATE_MODE
        {
            MANUAL = 0,
            VERY_LOW = 133,
            LOW = 57,
            MIDDLE = 36,
            HIGH = 22,
            VERY_HIGH = 14
        }
        #endregion

        #region EncodingMode
        /// <summary>
        /// These values differ from the encoder mode numbers in FunctionRecode, where CBR is 0.
        /// </summary>
        public enum ENCODING_MODE
        {
            VBR = 0,
            CQT = 1,
            CBR = 2
        }
        #endregion

        /// <summary>
        /// Name of the Recode Profile which is related as Global Unique
        /// </summary>
        public string ProfileName { get; set; }

        /// <summary>
        /// Name of the Parent Profile
        /// </summary>
        public string ProfileNameBase { get; set; }

        /// <summary>
        /// The targeted FileType
        /// </summary>
        public FILE_FORMAT FileFormat { get; set; }

        public int InternProfileMode { get; set; }

        /// <summary>
        /// The Audio Codec
        /// </summary>
        public AAC_MODE Aac { get; set; }

        /// <summary>
        /// Crop top pixel
        /// </summary>
        public int CropTop { get; set; }

        /// <summary>
        /// Crop Bottem pixel
        /// </summary>
        public int CropBottom { get; set; }

        /// <summary>
        /// CropLeft pixel
        /// </summary>
        public int CropLeft { get; set; }

        /// <summary>
        /// Crop Right pixel
        /// </summary>
        public int CropRight { get; set; }

        /// <summary>
        /// Auto Crop Videosource
        /// </summary>
        public bool UseAutoCrop { get; set; }

        /// <summary>
        /// The targeted Resoltution of X
        /// </summary>
        public int ResolutionX { get; set; }

        /// <summary>
        /// The targeted Resoltution of Y
        /// </summary>
        public int ResolutionY { get; set; }

        /// <summary>
        /// Keep AspectRatio from source
        /// </summary>
        public bool KeepRatio { get; set; }

        /// <summary>
        /// Keep the Resoltion from source
        /// </summary>
        public bool KeepResolution { get; set; }

        /// <summary>
        /// Codec Type 
        /// </summary>
        public CODEC_TYPE CodecType { get; set; }

        /// <summary>
        /// The encoder Mode
        /// </summary>
        public ENCODING_MODE EncodingMode { get; set; }

        /// <summary>
        /// The Datarate mode which would affect the Datarate
        /// </summary>
        public DATARATE_MODE DataRateMode { get; set; }

        /// <summary>
        /// The user selected Datarate Value
        /// </summary>
        public int DataRateManValue { get; set; }

        /// <summary>
        /// Max Datarate
        /// </summary>
        public int MaxDataRate { get; set; }

        /// <summary>
        /// always smaller or equal to the Source
        /// </summary>
        public bool DontExceedOriginalDataRate { get; set; }

        /// <summary>
        /// Marks a profile the user may delete.
        /// </summary>
        public bool IsDeletable{ get; set; }

        /// <summary>
        /// Holds the Usage Count from this profile
        /// </summary>
        public int UsageCount { get; set; }

        /// <summary>
        /// Saved with the profile like every other field.
        /// </summary>
        public int CalculationDepth { get; set; }

        /// <summary>
        /// The entry of the quality list, when it encodes for a quality.
        /// </summary>
        public int Quality { get; set; }

        /// <summary>
        /// Where the crop preview starts, in percent of the recording.
        /// </summary>
        public double PreviewFrameStart { get; set; } = 50;

        /// <summary>
        /// A profile made for one export only, from the values on the export page.
        /// </summary>
        [XmlIgnore]
        public bool TempForExport { get; set; }
    }

}
