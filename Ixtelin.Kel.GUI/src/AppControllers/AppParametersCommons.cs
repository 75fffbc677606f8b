using Microsoft.Win32;
using System;
using System.Linq;

namespace Ixtelin.Kel.GUI.AppControllers
{
    /// <summary>
    /// Represent the parameters, applied to the main application.
    /// It stored into registry.
    /// </summary>
    public class AppParametersCommons
    {
        /// <summary>
        /// Also the registry value name that Load reads.
        /// </summary>
        public const string NavigationModulePropertyName = "NavigationModule";
        private NavigationModules ? _navigationModule;

        public NavigationModules ? NavigationModule
        {
            get { return this._navigationModule; }
            set { this._navigationModule = value; }
        }

        /// <summary>
        /// Load the parameters in <see cref="AppParametersCommons"/> from the registry. 
        /// </summary>
        /// <returns>
        /// Return null if cannot load from the registry.
        /// </returns>
        public static AppParametersCommons Load()
        {
            var result = new AppParametersCommons();

            // Reads from HKEY_LOCAL_MACHINE; a missing key returns null, meaning there is nothing
            // to apply.
            using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Ixtelin\IxtelinCortex\Parameters\Commons"))
            {
                if (key == null) return null;
                // Only string values are used; a missing value or a value of another type leaves
                // NavigationModule null.
                var navigationModuleValue = key.GetValue(AppParametersCommons.NavigationModulePropertyName, null) as string;
                if (!string.IsNullOrEmpty(navigationModuleValue))
                {
                    // Enum.Parse is case-sensitive here and throws on a name that is not defined;
                    // numeric strings are also accepted.
                    result._navigationModule = (NavigationModules)Enum.Parse(typeof(NavigationModules), navigationModuleValue);
                }

            }

            return result;
        }

        /// <summary>
        /// Delete a value in "SOFTWARE\Ixtelin\IxtelinCortex\Parameters\Commons"
        /// </summary>
        /// <param name="propertyName">
        /// The property to be deleted.
        /// </param>
        public static void DeleteValue(string propertyName)
        {
            // Opened for writing; throws if the process cannot write to HKEY_LOCAL_MACHINE.
            using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Ixtelin\IxtelinCortex\Parameters\Commons", true))
            {
                if (key == null) return;
                // Throws if the value does not exist.
                key.DeleteValue(propertyName);
            }
        }

        /// <summary>
        /// Delete all values in "SOFTWARE\Ixtelin\IxtelinCortex\Parameters\Commons"
        /// </summary>
        public static void DeleteAllValue()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Ixtelin\IxtelinCortex\Parameters", true))
            {
                if (key == null) return;
                // Removes the Commons key and all its values; throws if Commons is missing, for
                // example when another caller has already deleted it.
                key.DeleteSubKeyTree("Commons");
            }
        }

        /// <summary>
        /// Cover non empty value to another <see cref="AppParametersCommons"/>.
        /// </summary>
        /// <param name="target">
        /// The <see cref="AppParametersCommons"/> need to be covered.
        ///  </param>
        public void Cover(AppParametersCommons target)
        {
            // Only non-null values are copied, so a blank request never cancels one that is
            // pending.
            if(this._navigationModule !=null)
            {
                target._navigationModule = this._navigationModule;
            }
        }
    }
}
