/*
 * Writes a proxy file the way the proxy window does and reads it back as a ProxyConfiguration. It
 * then points the file at a local OrderServiceStandIn and makes it the default for web requests.
 * Finally it checks that a truncated file cannot be read. The process-wide default proxy is saved
 * first and restored in finally, so later tests send their requests directly again.
 */
using System;
using System.Net;
using TORBENIX.AppLogic._0Basics._3Collections;
using TORBENIX.AppLogic._0Basics._4Various;
using TORBENIX.AppLogic._1ApplicationFramework;
using VendorServices;
using Xunit;

namespace TORBENIX.Tests.Gui
{
    public class ProxyTests
    {
        [Fact]
        public void TheProxyFileIsWrittenReadBackAndTheProgramsRequestsGoThroughTheProxy()
        {
            IWebProxy proxyBefore = WebRequest.DefaultWebProxy;
            using (var temp = new TempFolder())
            using (var proxy = new OrderServiceStandIn())
            {
                // The file name is built from TMStorage's proxy file name and extension, inside
                // the temporary folder.
                string path = temp.File(TMStorage.TorleraProxyFileName + "." + TMStorage.TorleraProxyFileExt);
                // the first save makes the file from the window's fields, a later one writes the object read from it
                string xml = VariousCollections.Def_BuildSimpleXmlFile(TMStorage.TorleraProxyId, "isActivated", "proxyEntryPointDomain", "proxyDestPort");
                Service.OverwriteFileContent(path, VariousCollections.Def_FillSimpleXmlFile(xml, new[] { "1", "127.0.0.1", "8080" }));
                var read = (ProxyConfiguration)XmlDeserializer.XmlContentToObject(typeof(ProxyConfiguration), Service.RetrieveFileContentByFileName(path));
                // All three values come back as the strings they were written as.
                Assert.Equal(new[] { "1", "127.0.0.1", "8080" }, new[] { read.isActivated, read.proxyEntryPointDomain, read.proxyDestPort });

                read.proxyDestPort = proxy.Port.ToString();
                // A result of 0 means the changed object was written back to the file.
                Assert.Equal(0u, Service.OverwriteObjectInFileByFileName(path, read));
                try
                {
                    // This sets WebRequest.DefaultWebProxy from the file; the finally block undoes
                    // it.
                    ProxyConfiguration.UseForWebRequests(path);
                    // 0.0.0.0 is this machine, where nothing listens on port 9; a proxy passes 127.0.0.1 by
                    Assert.Equal("ERROR", new DD().Production_GetSvcHtmlContent("http://0.0.0.0:9/svc.aspx?type=ord-check"));
                }
                finally
                {
                    WebRequest.DefaultWebProxy = proxyBefore;
                }

                // A document cut off after its first field cannot be read, and XmlContentToObject
                // reports this as ApplicationException.
                Service.OverwriteFileContent(path, "<ProxyConfiguration><isActivated>1");
                Assert.Throws<ApplicationException>(() => XmlDeserializer.XmlContentToObject(typeof(ProxyConfiguration), Service.RetrieveFileContentByFileName(path)));
            }
        }
    }
}
