using System;

namespace TORBENIX.Basics
{
    public static class Util
    {
        /// <summary>
        /// The start of the name under which a recording is exported to a Technisat receiver,
        /// e.g. "20261214_0153_".
        /// </summary>
        public static string GenerateTechnisatExportTimestamp()
        {
            return DateTime.Now.ToString("yyyyMMdd_HHmm_");
        }
    }
}
