namespace TORBENIX.Services
{
    using System;
    using System.Net;

    /// <summary>
    /// An update the update service offers: the installer to download and the release page.
    /// </summary>
    public class UpdateOffer
    {
        public string DownloadUrl { get; set; }
        public string ReleasePage { get; set; }
    }

    /// <summary>
    /// Asks the update service whether a newer version exists. The service answers with the
    /// installer's address and the release page, one a line, or with nothing when there is no
    /// update.
    /// </summary>
    public static class UpdateService
    {
        public static UpdateOffer Ask(string serviceUrl, string version)
        {
            if (string.IsNullOrEmpty(serviceUrl))
                return null;

            string answer;
            using (WebClient client = new WebClient())
                answer = client.DownloadString(serviceUrl + "?version=" + Uri.EscapeDataString(version));

            string[] lines = answer.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            if (lines.Length < 2)
                return null;
            return new UpdateOffer { DownloadUrl = lines[0].Trim(), ReleasePage = lines[1].Trim() };
        }
    }
}
