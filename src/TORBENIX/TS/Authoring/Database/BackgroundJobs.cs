using System.Collections.Generic;

namespace TORBENIX.TS.Authoring.Database
{
    public static class BackgroundJobs
    {
        /// <summary>
        /// The running jobs: name and state. Lock it while reading or changing it.
        /// </summary>
        public static readonly Dictionary<string, string> ActiveJobs = new Dictionary<string, string>();
    }
}
