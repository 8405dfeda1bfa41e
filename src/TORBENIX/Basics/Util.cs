using System;

namespace TORBENIX.Basics
{
    public static class Util
    {
        /// <summary>
        /// The exports of the export page.
        /// </summary>
        public enum ExportType
        {
            None, HdDisk, SdDisk, Device, DeviceTechniport, Recode, M2TS, Ts, MpegElement, MpegPs, ReWrite
        }

        /// <summary>
        /// A line of the log under its topic.
        /// </summary>
        public static void Debug(string topic, string message)
        {
            Messages.logger.Debug(topic + ": " + message);
        }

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
