using System;
using System.Windows;
using System.Windows.Input;

namespace Ixtelin.Kel.Services.WindowsSystem
{
    /// <summary>
    /// Presses keys for other input devices, so WPF's own keyboard navigation handles them.
    /// </summary>
    public static class KeyboardProxy
    {
        private static PresentationSource _source;

        /// <summary>
        /// Keeps the main window's presentation source; call once the window is loaded.
        /// </summary>
        public static void Initialize()
        {
            _source = PresentationSource.FromVisual(Application.Current.MainWindow);
        }

        /// <summary>
        /// Raises the key's down and up at the focused element.
        /// </summary>
        public static void Press(Key key)
        {
            if (_source == null) return;

            foreach (var routedEvent in new[] { Keyboard.KeyDownEvent, Keyboard.KeyUpEvent })
            {
                InputManager.Current.ProcessInput(
                    new KeyEventArgs(Keyboard.PrimaryDevice, _source, Environment.TickCount, key)
                    {
                        RoutedEvent = routedEvent
                    });
            }
        }
    }
}
