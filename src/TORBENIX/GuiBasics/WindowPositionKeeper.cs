/*
 * Keeps each form's last bounds in a shared dictionary keyed by form name while the program runs:
 * SavePosition records them, SetAndRestorePosition puts them back on a form of the same name, and
 * both lock the dictionary.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TORBENIX.GuiBasics
{
    /// <summary>
    /// Keeps the last position of each window, by its name, while the program runs.
    /// </summary>
    public static class WindowPositionKeeper
    {
        private static readonly Dictionary<string, Rectangle> positions = new Dictionary<string, Rectangle>();

        public static void SetAndRestorePosition(Form form)
        {
            lock (positions)
            {
                Rectangle bounds;
                // A form whose name was never saved keeps its own start position.
                if (!positions.TryGetValue(form.Name, out bounds))
                    return;
                // Manual start position makes the form use the restored bounds instead of the
                // system's placement.
                form.StartPosition = FormStartPosition.Manual;
                form.Bounds = bounds;
            }
        }

        public static void SavePosition(Form form)
        {
            lock (positions)
                positions[form.Name] = form.Bounds;
        }
    }
}
