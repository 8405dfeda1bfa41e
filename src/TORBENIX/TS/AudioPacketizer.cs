namespace TORBENIX.TS
{
    /// <summary>
    /// Packs audio frames into transport stream packets (held by Playback.Streams.AudioPacketizerState).
    /// </summary>
    public class AudioPacketizer
    {
    }
}
