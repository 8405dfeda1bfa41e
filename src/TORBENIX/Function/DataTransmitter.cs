using System;
using System.IO;
using System.Net;
using TORBENIX.Basics;

namespace TORBENIX.Function
{
    /// <summary>
    /// Sends a file by FTP into the folder of the setting SupportUpload, and reports the part sent
    /// in eighths of the file.
    /// </summary>
    public static class DataTransmitter
    {
        public delegate void ProgressHandler(object sender, int progress);

        public static event ProgressHandler Progress;

        private static FtpWebRequest request;

        /// <summary>
        /// True when the file was stored under the remote name; false without an FTP address, when
        /// the server cannot be reached or refuses it, and when AbortFtpUpload stopped it. It goes
        /// to the server directly, past the proxy of the proxy window.
        /// </summary>
        public static bool UploadFtp(string localFile, string remoteFileName)
        {
            string address = new ProgramPreferences().SupportUpload;
            if (string.IsNullOrEmpty(address))
                return false;
            try
            {
                request = (FtpWebRequest)WebRequest.Create(new Uri(new Uri(address), remoteFileName));
                request.Method = WebRequestMethods.Ftp.UploadFile;
                request.Proxy = null;
                using (FileStream file = File.OpenRead(localFile))
                using (Stream stream = request.GetRequestStream())
                {
                    byte[] buffer = new byte[64 * 1024];
                    long sent = 0;
                    int read;
                    while ((read = file.Read(buffer, 0, buffer.Length)) > 0)
                    {
                        stream.Write(buffer, 0, read);
                        sent += read;
                        if (Progress != null)
                            Progress(null, (int)(sent * 8 / file.Length));
                    }
                }
                using (request.GetResponse()) { }
                return true;
            }
            catch (Exception ex)
            {
                Messages.logger.Error("FTP upload of " + localFile + " failed: " + ex.Message);
                return false;
            }
        }

        public static void AbortFtpUpload()
        {
            FtpWebRequest running = request;
            if (running != null)
                running.Abort();
        }
    }
}
