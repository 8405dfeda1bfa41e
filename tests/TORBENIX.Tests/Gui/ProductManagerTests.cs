/*
 * Checks the product probes against a registry key used only by this test. The constructor points
 * TMStorage at a new key with a unique name. Dispose deletes that key and restores the previous
 * one. The test expects every product to be installed in demo mode, and none of the modes to
 * change after a licence value is stored.
 */
using System;
using Microsoft.Win32;
using TORBENIX.AppLogic._0Basics._4Various;
using TORBENIX.AppLogic._1ApplicationFramework;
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
            // The false argument means a key that was never created does not cause an exception.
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
            // In this setup, asking for a tester id throws ApplicationException.
            Assert.Throws<ApplicationException>(() => ProductProbes.getUhdTesterId());

            // A stored licence value is expected to leave the installation modes at "1".
            ProductProbes.addApplicationRegKeyValue(TorleraCode.Proxy.valueNameRcLicense, "RC-1234");
            Assert.Equal("1", ProductProbes.getRInstallationMode());
            Assert.Equal("1", ProductProbes.getDInstallationMode());
            Assert.Equal("1", ProductProbes.getTCInstallationMode());
        }
    }
}
