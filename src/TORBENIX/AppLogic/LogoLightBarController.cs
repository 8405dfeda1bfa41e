namespace TORBENIX.AppLogic
{
    public static class LogoLightBarController
    {
        /// <summary>
        /// Receives a report such as "NEW-EVENT"; the answer is unused by the callers.
        /// </summary>
        public delegate string ReportFunction(string arg);
    }
}
