namespace TORBENIX.Function
{
    /// <summary>
    /// How a cut goes to a Technisat receiver: written to its disk, or sent over the network.
    /// </summary>
    public enum TechnisatExportMode
    {
        DISK,
        NETWORK
    }
}
