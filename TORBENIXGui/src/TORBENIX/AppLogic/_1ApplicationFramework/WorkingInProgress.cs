using System;
using System.Windows;

namespace TORBENIX.AppLogic._1ApplicationFramework
{
    /// <summary>
    /// Marks work in progress for its scope: the main window takes no input until it ends.
    /// </summary>
    public sealed class WorkingInProgress : IDisposable
    {
        private readonly Window mainWindow = Application.Current == null ? null : Application.Current.MainWindow;

        public WorkingInProgress()
        {
            if (mainWindow != null)
                mainWindow.IsEnabled = false;
        }

        public void Dispose()
        {
            if (mainWindow != null)
                mainWindow.IsEnabled = true;
        }
    }
}
