using System.Windows;

namespace TORBENIX.AppLogic._1ApplicationFramework
{
    public static class WpfTb
    {
        /// <summary>
        /// The application's resource of that key (App.xaml), or null.
        /// </summary>
        public static object D_WPF_applicationWide_TryFindResource_T_IdStr(string id)
        {
            return Application.Current.TryFindResource(id);
        }
    }
}
