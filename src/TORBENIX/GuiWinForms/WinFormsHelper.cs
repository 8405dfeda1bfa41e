using System.Windows.Forms;
using System.Windows;

namespace TORBENIX.GuiWinForms
{
    public class WinFormsHelper
    {
        #region REGION GetWorkingAreaOfCurrentScreen
        #region GetWorkingAreaOfCurrentScreen Detailed explanation
        /// <summary>
        /// Retourne les dimensions et la position de la zone de travail affichée.
        /// </summary>
        /// <param name="x">
        /// x position (dans la grille virtuelle) de la souris ou de mon application dont je veux savoir dans quel écran elle se trouve
        /// </param>
        /// <param name="y">
        /// y position (dans la grille virtuelle) de la souris ou de mon application dont je veux savoir dans quel écran elle se trouve
        /// </param>
        #endregion
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Windows.Rect GetWorkingAreaOfCurrentScreen(int x, int y)
        {
            // Screen.GetWorkingArea picks the screen containing (x, y), or the nearest one if the
            // point lies on no screen, and returns that screen's area minus the taskbar and docked
            // toolbars. The area is looked up three times; if the monitor layout changes between
            // calls, size and position could come from different screens.
            System.Drawing.Size mSize = System.Windows.Forms.Screen.GetWorkingArea(new System.Drawing.Point(x, y)).Size;
            int left = System.Windows.Forms.Screen.GetWorkingArea(new System.Drawing.Point(x, y)).Left;
            int top = System.Windows.Forms.Screen.GetWorkingArea(new System.Drawing.Point(x, y)).Top;
            int width = mSize.Width;
            int height = mSize.Height;
            // The result stays in physical screen pixels, not WPF device-independent units. At
            // 150% scaling, a working area of 1920x1040 at (0, 0) stays 1920x1040, about 1280x693
            // WPF units, so a WPF window placed with it needs a DPI conversion first.
            return new Rect(left, top, width, height);
        } 
        #endregion

        #region REGION GetMousePositionWindowsForms
        #region GetMousePositionWindowsForms Détailed explanation
        /// <summary>
        /// Retourne la position de la souris en coordonnées écran Windows Forms, en pixels.
        /// </summary>
        /// <returns>
        /// Position x, y de la souris en pixels
        /// </returns>
        #endregion
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static System.Windows.Point GetMousePositionWindowsForms()
        {
            System.Drawing.Point point = System.Windows.Forms.Control.MousePosition;
            // The pixel coordinates are copied into a WPF Point unchanged, so they are not in WPF
            // units when display scaling differs from 100%. On a secondary screen left of the
            // primary one, X is negative.
            return new System.Windows.Point (point.X , point.Y);
        } 
        #endregion

        #region REGION SelectFolderDialog
        #region SelectFolderDialog Détailed explanation
        /// <summary>
        /// Permet d'afficher la boite de dialogue Windows de sélection de dossier et de retourner le chemin de dossier sélectionné.
        /// </summary>
        #endregion
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string SelectFolderDialog(string defaultFolder)
        {
            using (var dialog = new FolderBrowserDialog { SelectedPath = defaultFolder })
                return dialog.ShowDialog() == DialogResult.OK ? dialog.SelectedPath : "";
        } 
        #endregion

        #region REGION SelectFileDialog
        #region SelectFileDialog Détailed explanation
        #endregion
        /// <summary>
        /// Shows the open file dialog and returns the chosen file, "" when cancelled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string SelectFileDialog(string startFolder, string filter, string defaultExt)
        {
            using (var dialog = new OpenFileDialog { InitialDirectory = startFolder, Filter = filter, DefaultExt = defaultExt })
                return ShowFileDialog(dialog);
        } 
        #endregion
        #region REGION SaveFileDialog
        #region SaveFileDialog Détailed explanation
        #endregion
        /// <summary>
        /// Shows the save file dialog and returns the chosen file, "" when cancelled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string SaveFileDialog(string startFolder, string filter, string defaultExt)
        {
            using (var dialog = new SaveFileDialog { InitialDirectory = startFolder, Filter = filter, DefaultExt = defaultExt })
                return ShowFileDialog(dialog);
        } 
        #endregion

        private static string ShowFileDialog(FileDialog dialog)
        {
            return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : "";
        }
    }
}
