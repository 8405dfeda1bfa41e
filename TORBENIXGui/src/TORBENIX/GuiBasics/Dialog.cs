/*
 * Turns the program's message kinds, icons and button sets into WPF MessageBox calls and maps the
 * answer back to its own Button values. It also asks for a text through the Visual Basic InputBox.
 * Show picks a fixed title and text for each DialogType and always offers a warning with one OK
 * button.
 */
using System.Windows;

namespace TORBENIX.GuiBasics
{
    /// <summary>
    /// The program's modal messages.
    /// </summary>
    public static class Dialog
    {
        public enum DialogType
        {
            INVALID_DATA,
            INVALID_PROJECT,
            NO_MOVIE_SOURCES
        }

        public enum Icon
        {
            WARNING,
            QUESTION
        }

        public enum ButtonType
        {
            OK,
            YesNo
        }

        public enum Button
        {
            OK,
            YES,
            NO
        }

        /// <summary>
        /// Shows the message of the type.
        /// </summary>
        public static Button Show(DialogType type)
        {
            switch (type)
            {
                case DialogType.INVALID_DATA:
                    return ShowDialog("Invalid data", "Please enter a name, or select an entry first.", Icon.WARNING, ButtonType.OK);
                case DialogType.INVALID_PROJECT:
                    return ShowDialog("Invalid project", "The project could not be opened.", Icon.WARNING, ButtonType.OK);
                // Covers NO_MOVIE_SOURCES and any other value that is not one of the two cases
                // above.
                default:
                    return ShowDialog("No recordings", "The project holds no recordings yet. Add them on the recordings step.", Icon.WARNING, ButtonType.OK);
            }
        }

        public static Button ShowDialog(string title, string text, Icon icon, ButtonType buttons)
        {
            // Only QUESTION gives the question image; every other icon shows as a warning.
            MessageBoxResult result = MessageBox.Show(text, title,
                buttons == ButtonType.YesNo ? MessageBoxButton.YesNo : MessageBoxButton.OK,
                icon == Icon.QUESTION ? MessageBoxImage.Question : MessageBoxImage.Warning);
            // Yes maps to YES and No maps to NO. Any other result maps to OK, so callers that test
            // for YES read it as no.
            return result == MessageBoxResult.Yes ? Button.YES : (result == MessageBoxResult.No ? Button.NO : Button.OK);
        }

        /// <summary>
        /// Asks for a text, in the framework's input box; empty when cancelled.
        /// </summary>
        public static string AskText(string title, string text, string value)
        {
            // InputBox takes the prompt before the title, and the value fills in the box's
            // starting text.
            return Microsoft.VisualBasic.Interaction.InputBox(text, title, value);
        }
    }
}
