using System.Windows;

namespace TORBENIX.Guide
{
    /// <summary>
    /// Asks the user to confirm.
    /// </summary>
    public static class NotificationDialog
    {
        /// <summary>
        /// NEVER: do it, and don't keep the result selected.
        /// </summary>
        public enum DialogResult { YES, NO, NEVER }

        public static DialogResult ShowAffirmation(string title, string text)
        {
            return MessageBox.Show(text, title, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes
                ? DialogResult.YES : DialogResult.NO;
        }

        /// <summary>
        /// Shows the error; true once it is confirmed.
        /// </summary>
        public static bool ShowError(string title, string text)
        {
            return MessageBox.Show(text, title, MessageBoxButton.OK, MessageBoxImage.Error) == MessageBoxResult.OK;
        }
    }
}
