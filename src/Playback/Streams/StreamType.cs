/*
 * Internal int-backed stream-type codes from 0 to 21, with the same names and values as
 * LegacyStreamType. A switch written over these numbers therefore reads the same for either enum.
 */
namespace Playback.Streams {
    enum StreamType {
        /// <summary>
        /// default(StreamType) is this member, so an unset field reads as invalid rather than as a
        /// real type.
        /// </summary>
        PLAYREC_STREAMTYPE_INVALID = 0,
        PLAYREC_STREAMTYPE_MP1V = 1,
        PLAYREC_STREAMTYPE_MP2V = 2,
        PLAYREC_STREAMTYPE_MP4V = 3,
        PLAYREC_STREAMTYPE_MP1A = 4,
        PLAYREC_STREAMTYPE_MP2A = 5,
        PLAYREC_STREAMTYPE_MP4A = 6,
        PLAYREC_STREAMTYPE_TTXT = 7,
        PLAYREC_STREAMTYPE_SUBT = 8,
        PLAYREC_STREAMTYPE_PCR = 9,
        PLAYREC_STREAMTYPE_AC3 = 10,
        PLAYREC_STREAMTYPE_H264 = 11,
        PLAYREC_STREAMTYPE_MPEG4P2 = 12,
        PLAYREC_STREAMTYPE_VC1 = 13,
        PLAYREC_STREAMTYPE_AAC = 14,
        PLAYREC_STREAMTYPE_HEAAC = 15,
        PLAYREC_STREAMTYPE_WMA = 16,
        PLAYREC_STREAMTYPE_DDPLUS = 17,
        PLAYREC_STREAMTYPE_DTS = 18,
        PLAYREC_STREAMTYPE_MMV = 19,
        PLAYREC_STREAMTYPE_MMA = 20,
        /// <summary>
        /// Enum.IsDefined returns false for values above 21, but a plain cast to this enum does not
        /// check the range.
        /// </summary>
        PLAYREC_STREAMTYPE_OTHER = 21
    }
}
