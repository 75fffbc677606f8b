/*
 * Routed UI commands for showing, hiding, sizing and closing the main window, kept as static
 * fields so XAML and code use the same instances.
 */
using System.Windows.Input;

namespace Ixtelin.Kel.Model.System
{
    /// <summary>
    /// Window commands, bound by the main window.
    /// </summary>
    public static class AppCommands
    {
        /// <summary>
        /// Name and text are the same string; executing a command, as VMDialogWindow.Show does,
        /// routes it from its target up to the main window's command bindings.
        /// </summary>
        public static readonly RoutedUICommand Close = new RoutedUICommand("Close", "Close", typeof(AppCommands));
        public static readonly RoutedUICommand CloseWithTip = new RoutedUICommand("CloseWithTip", "CloseWithTip", typeof(AppCommands));
        public static readonly RoutedUICommand Minimize = new RoutedUICommand("Minimize", "Minimize", typeof(AppCommands));
        public static readonly RoutedUICommand Maximize = new RoutedUICommand("Maximize", "Maximize", typeof(AppCommands));
        public static readonly RoutedUICommand Normal = new RoutedUICommand("Normal", "Normal", typeof(AppCommands));
        public static readonly RoutedUICommand Show = new RoutedUICommand("Show", "Show", typeof(AppCommands));
        public static readonly RoutedUICommand Hide = new RoutedUICommand("Hide", "Hide", typeof(AppCommands));
    }
}
