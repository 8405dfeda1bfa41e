using System;
using Microsoft.Win32;
using TORBENIX.AppLogic._0Basics._4Various;
using TORBENIX.AppLogic._1ApplicationFramework;
using TORBENIX.Basics;
using VendorServices;
using Xunit;

namespace TORBENIX.Tests.Gui
{
    public class ProductManagerTests : IDisposable
    {
        private readonly string registryKeyBefore = TMStorage.ApplicationRegistryKey;

        public ProductManagerTests()
        {
            TMStorage.ApplicationRegistryKey = @"Software\TORBENIX.Tests-" + Guid.NewGuid().ToString("N");
        }

        public void Dispose()
        {
            Registry.CurrentUser.DeleteSubKeyTree(TMStorage.ApplicationRegistryKey, false);
            TMStorage.ApplicationRegistryKey = registryKeyBefore;
        }

        [Fact]
        public void EachProductIsInstalledAndInDemoModeEvenWithALicenceStoredInTheRegistry()
        {
            Assert.True(ProductProbes.isUhdProductInstalled() && ProductProbes.isTCProductInstalled()
                && ProductProbes.isRecodeProductInstalled() && ProductProbes.isDiscProductInstalled());
            Assert.Equal(1, ProductProbes.getUhdInstallationMode());
            Assert.Equal("", ProductProbes.getRLicense());
            Assert.Throws<ApplicationException>(() => ProductProbes.getUhdTesterId());

            ProductProbes.addApplicationRegKeyValue(TorleraCode.Proxy.valueNameRcLicense, "RC-1234");
            Assert.Equal("RC-1234", ProductProbes.getRLicense());
            Assert.Equal("1", ProductProbes.getRInstallationMode());
            Assert.Equal("1", ProductProbes.getDInstallationMode());
            Assert.Equal("1", ProductProbes.getTCInstallationMode());
        }

        [Fact]
        public void TheOrderServiceOfTheSettingRefusesAndAServiceThatDoesNotAnswerThrowsAnApplicationException()
        {
            using (var temp = new TempConfiguration())
            using (var service = new OrderServiceStandIn())
            {
                var prefs = new ProgramPreferences();
                prefs.OrderService = service.Url;
                prefs.Save();

                string answer = new DD().Production_GetSvcHtmlContent(new ProgramPreferences().OrderService + "?id=1234567890&pass=secret&version=a&type=ord-check");
                Assert.Contains("ERROR", answer);

                service.Dispose();
                Assert.Throws<ApplicationException>(() => new DD().Production_GetSvcHtmlContent(service.Url));
            }
        }
    }
}
