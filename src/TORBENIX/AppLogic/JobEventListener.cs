namespace TORBENIX.AppLogic
{
    public static class JobEventListener
    {
        /// <summary>
        /// Receives a report such as "NEW-EVENT"; the answer is unused by the callers.
        /// </summary>
        public delegate string ReportFunction(string arg);
    }
}
