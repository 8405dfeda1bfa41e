using System;

namespace TORBENIX.Conversion
{
    /// <summary>
    /// What a cut writes: the output format, and how it is split.
    /// </summary>
    [Flags]
    public enum ExportFormats
    {
        TS = 0,
        M2TS = 1,
        DEMUX = 2,
        MPEG_PS = 4,
        MP4 = 8,
        SPLIT_ENHANCED = 16,
        SPLIT_VOBU_RENAME = 32
    }
}
