using System;
using System.Linq;
using System.Windows;
using TORBENIX.AppLogic._0Basics._4Various;

namespace TORBENIX.AppLogic._1ApplicationFramework
{
    public static class DisplayHelper
    {
        public enum TorbenixMessageIcon { Question, Exclamation }

        public enum TorbenixMessageButton { RETRYCANCEL, OK }

        /// <summary>
        /// Shows the message, each line looked up in the program's texts. RETRYCANCEL offers
        /// retry as the OK button, so OK is the answer "retry".
        /// </summary>
        public static MessageBoxResult SuperMessageBox(TorbenixMessageIcon icon, string message, TorbenixMessageButton button)
        {
            string text = string.Join("\r\n", message.Split(new[] { "\r\n" }, StringSplitOptions.None).Select(lg.DicGetString));
            return MessageBox.Show(text, "TORBENIX",
                button == TorbenixMessageButton.RETRYCANCEL ? MessageBoxButton.OKCancel : MessageBoxButton.OK,
                icon == TorbenixMessageIcon.Question ? MessageBoxImage.Question : MessageBoxImage.Exclamation);
        }
    }
}
