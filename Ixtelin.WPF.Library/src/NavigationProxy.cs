using System.Windows;
using System.Windows.Input;

namespace Ixtelin.WPF.Library
{
    public static class NavigationProxy
    {
        /// <summary>
        /// Makes the element the focused element of its focus scope, and gives it keyboard focus
        /// too when focusKeyboard is set.
        /// </summary>
        public static void Navigate(DependencyObject element, bool focusKeyboard)
        {
            var scope = FocusManager.GetFocusScope(element);
            if (scope != null)
            {
                FocusManager.SetFocusedElement(scope, element as IInputElement);
            }

            if (focusKeyboard)
            {
                Keyboard.Focus(element as IInputElement);
            }
        }
    }
}
