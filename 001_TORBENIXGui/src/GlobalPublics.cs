namespace TORBENIX.Gui
{
    /// <summary>
    /// The program's state that every window reads: the licence mode and the main window.
    /// </summary>
    public static class GlobalPublics
    {
        public enum modus
        {
            DVDIT_BETA_MODE,
            DVDIT_DEMO_MODE,
            DVDIT_FULL_HD_MODE,
            DVDIT_FULL_SD_MODE
        }

        /// <summary>
        /// The program runs unlicensed, in demo mode.
        /// </summary>
        public static modus licenceType = modus.DVDIT_DEMO_MODE;

        public static MainWindow MainWindow
        {
            get { return Session.Instance.MainWindow; }
        }
    }
}
