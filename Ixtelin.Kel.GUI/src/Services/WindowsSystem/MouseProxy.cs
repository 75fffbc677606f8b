using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtelin.WPF.Library;

namespace Ixtelin.Kel.Services.WindowsSystem
{
    /// <summary>
    /// Moves the focus to the control under the mouse, so keys and pad go on from there.
    /// </summary>
    public static class MouseProxy
    {
        public static void Initialize()
        {
            EventManager.RegisterClassHandler(typeof(Control), Mouse.MouseEnterEvent, new MouseEventHandler(Control_MouseEnter));
        }

        private static void Control_MouseEnter(object sender, MouseEventArgs e)
        {
            var control = (Control)sender;
            if (control.Focusable)
            {
                NavigationProxy.Navigate(control, false);
            }
        }
    }
}
