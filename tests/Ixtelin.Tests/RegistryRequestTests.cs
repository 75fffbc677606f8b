/*
 * Tests reading, clearing and merging a navigation request stored as a value under a fixed HKLM
 * key, through AppParametersCommons and AppController. Each test starts with the Commons key
 * removed. Dispose removes either that key or, if the constructor found no product root, the whole
 * root. The tests need write access to HKLM, and the Registry collection keeps them from running
 * in parallel with other tests in that collection.
 */
using System;
using Ixtelin.Kel.GUI.AppControllers;
using Microsoft.Win32;
using Xunit;

namespace Ixtelin.Tests
{
    /// <summary>
    /// The navigation request that another process leaves under HKLM.
    /// </summary>
    [Collection("Registry")]
    public class RegistryRequestTests : IDisposable
    {
        private const string CommonsKey = @"SOFTWARE\Ixtelin\IxtelinCortex\Parameters\Commons";

        private readonly bool _rootIsNew;

        public RegistryRequestTests()
        {
            using (var root = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Ixtelin"))
            {
                // Recorded before any test writes, because CreateSubKey on CommonsKey also creates
                // the missing parent keys, and Dispose should remove the root only when the run
                // created it.
                this._rootIsNew = root == null;
            }

            // Passing false means an absent key raises no exception.
            Registry.LocalMachine.DeleteSubKeyTree(CommonsKey, false);
        }

        public void Dispose()
        {
            Registry.LocalMachine.DeleteSubKeyTree(this._rootIsNew ? @"SOFTWARE\Ixtelin" : CommonsKey, false);
        }

        private static void LeaveRequest(string navigationModule)
        {
            using (var key = Registry.LocalMachine.CreateSubKey(CommonsKey))
            {
                key.SetValue(AppParametersCommons.NavigationModulePropertyName, navigationModule);
            }
        }

        private static bool RequestIsThere()
        {
            using (var key = Registry.LocalMachine.OpenSubKey(CommonsKey))
            {
                return key != null;
            }
        }

        [Fact]
        public void LoadReadsTheModuleByNameAndNothingWithoutAValue()
        {
            // With the key absent, Load returns null rather than an empty object.
            Assert.Null(AppParametersCommons.Load());

            LeaveRequest("Defrag");
            Assert.Equal(NavigationModules.Defrag, AppParametersCommons.Load().NavigationModule);

            // An empty string value yields a null module.
            LeaveRequest("");
            Assert.Null(AppParametersCommons.Load().NavigationModule);
        }

        [Fact]
        public void DeleteAllValueRemovesTheRequest()
        {
            LeaveRequest("Boost");

            AppParametersCommons.DeleteAllValue();

            Assert.False(RequestIsThere());
            Assert.Null(AppParametersCommons.Load());
        }

        [Fact]
        public void CoverOverwritesOnlyWithAValue()
        {
            var pending = new AppParametersCommons { NavigationModule = NavigationModules.Boost };

            // An instance without a module leaves the target's module as it was.
            new AppParametersCommons().Cover(pending);
            Assert.Equal(NavigationModules.Boost, pending.NavigationModule);

            new AppParametersCommons { NavigationModule = NavigationModules.Tweak }.Cover(pending);
            Assert.Equal(NavigationModules.Tweak, pending.NavigationModule);
        }

        [Fact]
        public void ExecuteCommandFromRegistryTakesTheRequestBeforeTheCoreIsReady()
        {
            LeaveRequest("Boost");

            // RequestIsThere checks for the key itself, so this call must remove the whole Commons
            // key, not just its value.
            AppController.Default.ExecuteCommandFromRegistry();

            Assert.False(RequestIsThere());
        }
    }
}
