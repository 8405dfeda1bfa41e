/*
 * Describes an MPEG audio track, with its channel format, layer, MPEG ID and CRC flag each
 * serialized as an XML element. Adds a field-by-field clone, ordering by Position and a one-line
 * text form.
 */
using System.Xml.Serialization;
using TORBENIX.AppLogic;


namespace TORBENIX.Projects
{
    public class MpegAudioTrack : AudioTrack
    {

        #region enums

        public enum Mp2Format
        {
            [XmlEnum("Mono")]
            Mono,
            [XmlEnum("SingleChannel")]
            SingleChannel,
            [XmlEnum("JointStereo")]
            JointStereo,
            [XmlEnum("DualChannel")]
            DualChannel,
            [XmlEnum("Stereo")]
            Stereo
        };

        #endregion

        #region attributes

        private static readonly string[] channelModeMatrix = new string[] { "Mono", "Dual Mono", "Stereo", "Joint Stereo" };

        #endregion

        #region properties

        [XmlElement]
        public Mp2Format Format { get; set; }
        [XmlElement]
        public int Layer { get; set; }
        [XmlElement]
        public int MpegID { get; set; }
        [XmlElement]
        public bool CRC { get; set; }

        #endregion

        public MpegAudioTrack()
            : base()
        {
        }

        /// <summary>
        /// Builds a new track and copies each property across one by one; a property added to the
        /// class stays at its default in the copy unless it is also copied here.
        /// </summary>
        public override object Clone()
        {
            var mat = new MpegAudioTrack();
            mat.Channels = Channels;
            mat.Format = Format;
            mat.ChannelMode = ChannelMode;
            mat.SamplingRate = SamplingRate;
            mat.SampleRate = SampleRate;
            mat.SampleBits = SampleBits;
            mat.Layer = Layer;
            mat.MpegID = MpegID;
            mat.CRC = CRC;
            mat.Bitrate = Bitrate;
            mat.Description = Description;
            mat.Filename = Filename;
            mat.FileSize = FileSize;
            mat.Position = Position;
            return mat;
        }

        /// <summary>
        /// Orders by Position alone. obj must be an AudioTrack, otherwise the as-cast yields null
        /// and reading Position throws.
        /// </summary>
        public override int CompareTo(object obj)
        {
            var v = obj as AudioTrack;

            return Position.CompareTo(v.Position);
        }

        /// <summary>
        /// Position prints as at least four uppercase hex digits, e.g. 448 gives 01C0.
        /// </summary>
        public override string ToString()
        {
            return typeof(MpegAudioTrack).Name + ": " + ChannelMode + "; " + SampleRate.Hertz + "Hz / " + Bitrate + " Kbps / "
                + SampleBits + " / " + "Position: " + Position.ToString("X4");
        }

    }
}
