/*
 * User settings, stored in DataRepository as "UserConfig"; new ones start with a normal window and
 * the game desktop on.
 */
using System.Windows;

namespace Ixtelin.Kel.Model.Core
{
    public class UserConfig
    {
        public UserConfig()
        {
            this.LastWindowState = WindowState.Normal;
            this.IsGameDesktopEnabled = true;
        }

        public WindowState LastWindowState { get; set; }

        public bool IsGameDesktopEnabled { get; set; }
    }
}
