using System;
using System.IO;
using System.Security;
using Microsoft.Win32;
using TORBENIX.AppLogic._0Basics._4Various;
using TORBENIX.Gui;

namespace TORBENIX.AppLogic._1ApplicationFramework
{
    /// <summary>
    /// What the product manager shows of each product. The products are installed with the
    /// program. A product's licence is the value the product manager stores in the program's
    /// registry key once the vendor has accepted it, and it counts only while the program runs
    /// licensed (GlobalPublics.licenceType). Installation modes: 0 no licence needed, 1 demo,
    /// 2 full version, 3 partly demo or expired.
    /// </summary>
    public static class ProductProbes
    {
        public static bool isUhdProductInstalled() { return true; }

        public static bool isTCProductInstalled() { return true; }

        public static bool isRecodeProductInstalled() { return true; }

        public static bool isDiscProductInstalled() { return true; }

        public static int getUhdInstallationMode() { return Mode(getUhdLicense()); }

        public static string getTCInstallationMode() { return Mode(getTCLicense()).ToString(); }

        public static string getRInstallationMode() { return Mode(getRLicense()).ToString(); }

        public static string getDInstallationMode() { return Mode(getDLicense()).ToString(); }

        public static string getUhdLicense() { return ReadApplicationRegKeyValue(TorleraCode.Proxy.valueNameUhdLicense); }

        public static string getTCLicense() { return ReadApplicationRegKeyValue(TorleraCode.Proxy.valueNameTcLicense); }

        public static string getRLicense() { return ReadApplicationRegKeyValue(TorleraCode.Proxy.valueNameRcLicense); }

        public static string getDLicense() { return ReadApplicationRegKeyValue(TorleraCode.Proxy.valueNameDdLicense); }

        /// <summary>
        /// The tester ID stored in the program's registry key; throws when there is none.
        /// </summary>
        public static string getUhdTesterId()
        {
            string testerId = ReadApplicationRegKeyValue("TesterId");
            if (testerId.Length == 0)
                throw new ApplicationException("No tester ID is stored.");
            return testerId;
        }

        /// <summary>
        /// Stores a value in the program's registry key; throws an ApplicationException when the
        /// registry refuses.
        /// </summary>
        public static void addApplicationRegKeyValue(string valueName, string value)
        {
            try
            {
                dani.D_Software_D_WriteStringToRegistry_T_ValueNameStr_T_ValueToAddStr(valueName, value);
            }
            catch (Exception ex) when (ex is UnauthorizedAccessException || ex is IOException || ex is SecurityException)
            {
                throw new ApplicationException("The registry value " + valueName + " could not be stored: " + ex.Message, ex);
            }
        }

        private static int Mode(string licence)
        {
            return licence.Length > 0 && !ProductInfo.IsDemo ? 2 : 1;
        }

        private static string ReadApplicationRegKeyValue(string valueName)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(TMStorage.ApplicationRegistryKey))
                return key == null ? "" : key.GetValue(valueName, "").ToString();
        }
    }
}
