using System.Diagnostics;
using Microsoft.Win32;
using TORBENIX.Gui._0BaseGuis;

namespace TORBENIX.AppLogic._0Basics._4Various
{
    /// <summary>
    /// Calls into the system: web pages, the program's registry key and the sending of a queued
    /// support request.
    /// </summary>
    public static class dani
    {
        /// <summary>
        /// Opens the page in the default browser.
        /// </summary>
        public static void D_Software_D_OpenUrl_T_UrlStr(string url)
        {
            Process.Start(url);
        }

        /// <summary>
        /// Writes a string value into the program's registry key (TMStorage.ApplicationRegistryKey).
        /// </summary>
        public static void D_Software_D_WriteStringToRegistry_T_ValueNameStr_T_ValueToAddStr(string valueName, string valueToAdd)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(TMStorage.ApplicationRegistryKey))
                key.SetValue(valueName, valueToAdd);
        }

        /// <summary>
        /// Send threads of a queued support request (LoadingWnd): they send it, then close the busy
        /// window. Both systems send it the same way.
        /// </summary>
        public static void UnixSendRequestThread()
        {
            WindowsSendRequestThread();
        }

        public static void WindowsSendRequestThread()
        {
            SupportHelper.TransmitPendingRequest();
            LoadingWnd.TransmissionDone();
        }
    }
}
