using System;

namespace TORBENIX.Projects
{
    public enum OutputFormat
    {
        TS,
        DVD
    }

    /// <summary>
    /// The format of a recording; for a VIDEO_TS folder, the values read from its IFO file.
    /// </summary>
    [Serializable]
    public class Format
    {
        public string Plutostyle { get; set; }
    }
}
