using System;
using System.Net;

namespace TORBENIX.AppLogic._1ApplicationFramework
{
    /// <summary>
    /// Asks the vendor's web services.
    /// </summary>
    public class DD
    {
        /// <summary>
        /// An HTTP GET of the address; returns the body of the answer. A service that does not
        /// answer throws an ApplicationException.
        /// </summary>
        public string Production_GetSvcHtmlContent(string url)
        {
            try
            {
                using (WebClient client = new WebClient())
                    return client.DownloadString(url);
            }
            catch (WebException ex)
            {
                throw new ApplicationException("The service did not answer: " + ex.Message, ex);
            }
        }
    }
}
