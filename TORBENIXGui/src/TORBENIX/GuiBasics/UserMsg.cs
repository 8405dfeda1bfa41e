/*
 * Holds the texts of errors shown to the user and shows an error text in a WPF message box with
 * the program's name as its caption, returning the button the user chose.
 */
using System.Windows;

namespace TORBENIX.GuiBasics
{
    /// <summary>
    /// The errors the user is told of.
    /// </summary>
    public static class ErrorHandling
    {
        public const string MenusAlreadyCreated = "The menus were made already and are to be made again after a menu is added. Add the menu?";
        public const string MenuNotAdded = "The menu was not added: the project needs recordings, a chapter menu chapters and an audio menu audio streams.";
    }

    public static class UserMsg
    {
        /// <summary>
        /// Buttons defaults to OK alone, so the returned result then carries no choice.
        /// </summary>
        public static MessageBoxResult ShowError(string error, MessageBoxButton buttons = MessageBoxButton.OK)
        {
            return MessageBox.Show(error, "TORBENIX", buttons, MessageBoxImage.Error);
        }
    }
}
