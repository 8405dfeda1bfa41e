using System;
using System.IO;
using System.Net;
using TORBENIX.AppLogic._0Basics._4Various;

namespace TORBENIX.AppLogic._1ApplicationFramework
{
    /// <summary>
    /// The proxy setting, kept as XML in the proxy file (TMStorage): when isActivated is "1" the
    /// program's web requests go through the proxy at proxyEntryPointDomain:proxyDestPort.
    /// </summary>
    public class ProxyConfiguration
    {
        public string isActivated = "0";
        public string proxyEntryPointDomain;
        public string proxyDestPort;

        public ProxyConfiguration()
            : this("", "")
        {
        }

        public ProxyConfiguration(string proxyEntryPointDomain, string proxyDestPort)
        {
            this.proxyEntryPointDomain = proxyEntryPointDomain;
            this.proxyDestPort = proxyDestPort;
        }

        /// <summary>
        /// At the program's start: its web requests go through the proxy of the file when it is
        /// on. A changed setting takes effect at the next start, so the proxy window restarts
        /// the program.
        /// </summary>
        public static void UseForWebRequests(string path)
        {
            if (File.Exists(path) == false)
                return;
            ProxyConfiguration configuration;
            try
            {
                configuration = (ProxyConfiguration)XmlDeserializer.XmlContentToObject(typeof(ProxyConfiguration), Service.RetrieveFileContentByFileName(path));
            }
            catch (ApplicationException exAp)
            {
                tlr.Log(exAp.ToString(), 5);
                return;
            }
            int port;
            if (configuration.isActivated == "1"
                && Uri.CheckHostName(configuration.proxyEntryPointDomain) != UriHostNameType.Unknown
                && int.TryParse(configuration.proxyDestPort, out port))
            {
                WebRequest.DefaultWebProxy = new WebProxy(configuration.proxyEntryPointDomain, port);
            }
        }
    }
}
