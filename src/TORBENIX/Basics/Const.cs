namespace TORBENIX.Basics
{
    public static class Const
    {
        /// <summary>
        /// On in debug builds: the background functions open a console for their output.
        /// </summary>
#if DEBUG
        public const bool DebugMode = true;
#else
        public const bool DebugMode = false;
#endif
    }
}
