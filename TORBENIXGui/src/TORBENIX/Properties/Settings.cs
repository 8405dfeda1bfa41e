namespace TORBENIX.Properties
{
    /// <summary>
    /// The user's settings of the program.
    /// </summary>
    internal sealed class Settings
    {
        public static Settings Default { get; } = new Settings();

        /// <summary>
        /// The calculation depth the user works with; the recode page shows its own above 1.
        /// </summary>
        public int UserPropertyCalculationDepth { get; set; } = 10;
    }
}
