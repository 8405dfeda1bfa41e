using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace TORBENIX.GuiBasics
{
    /// <summary>
    /// A command that any window of the program carries out: its handlers are added to the
    /// events rather than to each window's bindings.
    /// </summary>
    public class ExtRoutedCommand : RoutedCommand
    {
        public event CanExecuteRoutedEventHandler CanExecuteDelegate;
        public event ExecutedRoutedEventHandler Executed;

        public ExtRoutedCommand(string name, Type ownerType)
            : base(name, ownerType)
        {
            CommandManager.RegisterClassCommandBinding(typeof(Window), new CommandBinding(this,
                (s, e) => { if (Executed != null) Executed(s, e); },
                (s, e) => { if (CanExecuteDelegate != null) CanExecuteDelegate(s, e); }));
        }
    }

    public static class Theme
    {
        public static readonly Color WarningEndColor = Colors.Orange;
        public static readonly Color SuccessEndColor = Colors.Green;
    }

    public static class LogicalPixel
    {
        public static double FromCm(double cm)
        {
            return cm * 96 / 2.54;
        }
    }

    /// <summary>
    /// The owner of a background save.
    /// </summary>
    public class BackgroundSaveOwner : IDisposable
    {
        public void Dispose()
        {
        }
    }
}
