/*
 * Turns a pending navigation request from the registry into a page change in the main window. The
 * request is read either when a later launch of the app hands over to this one, or when the app
 * core reports Ready. The request is kept in one shared field between those two paths. The field
 * holds the request until the core is Ready. Once it is Ready, the request is sent to the UI
 * thread and opened through the main view model, and then its module is cleared.
 */
using Ixtelin.Kel.Model.System;
using Ixtelin.Kel.Services;
using Ixtelin.Kel.Services.Commons;
using Ixtelin.Kel.ViewModel;
using Ixtelin.WPF.Library.MVVM.Messaging;
using Ixtelin.WPF.Library.MVVM.Threading;
using System;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Ixtelin.Kel.GUI.AppControllers
{
    public class AppController
    {
        /// <summary>
        /// Created in the static constructor, so the single default instance subscribes to status
        /// messages the first time the class is used.
        /// </summary>
        static AppController _default;

        public static AppController Default
        {
            get { return AppController._default; }
        }

        static AppController()
        {
            _default = new AppController();
        }


        /// <summary>
        /// Subscribes to status changes sent under the core service's token, so Ready can replay a
        /// request that arrived too early. Any other instance built here subscribes as well.
        /// </summary>
        public AppController()
        {
            Messenger.Default.Register<NotificationMessage<AppCoreStatuses>>(this, AppCoreService.StatusChangedMessageToken, Messenger_AppCoreStatusChanged);
        }


        /// <summary>
        /// Pending request. It stays null until a registry read finds the key. Its module is set to
        /// null after navigation, but the object itself is kept for merging later requests.
        /// </summary>
        private AppParametersCommons _appParametersCommons;

        private readonly object _registryLock = new object();

        public void ExecuteCommandFromRegistry()
        {
            // A second launch and the Ready task may call at once; the lock lets only one of them
            // read and delete the key and change the pending request.
            lock (this._registryLock)
            {
                // Load returns null when the key is missing, which leaves any pending request as
                // it is. The key is removed straight after a successful read so the same request
                // is not applied twice.
                var appParamsFromReg = AppParametersCommons.Load();
                if (appParamsFromReg != null)
                {
                    AppParametersCommons.DeleteAllValue();
                    if (this._appParametersCommons == null)
                    {
                        this._appParametersCommons = appParamsFromReg;
                    }
                    else
                    {
                        // Only a non-null module from the new read overwrites the pending one. For
                        // example, if Boost is pending and the registry holds Deals, Deals is
                        // opened. If the registry key exists but has no value, Boost stays.
                        appParamsFromReg.Cover(this._appParametersCommons);
                    }               
                }
            }

            // Before Ready, the request stays stored and this method returns early. The Ready
            // message later calls it again and applies the request.
            if (AppCoreService.Default.Status != AppCoreStatuses.Ready) return;

            if (this._appParametersCommons == null) return;

            if (this._appParametersCommons.NavigationModule != null)
            {
                this.NavigateTo(this._appParametersCommons.NavigationModule.Value);
                // Cleared so that the next call, from a later launch or another Ready message,
                // does not repeat the same navigation.
                this._appParametersCommons.NavigationModule = null;
            }
        }

        /// <summary>
        /// NavigateToBase reads and changes view models, so it must run on the UI dispatcher.
        /// Because NavigateToBase is async void, Invoke returns once it reaches its first await,
        /// not when the subpage change is done.
        /// </summary>
        public void NavigateTo(NavigationModules module)
        {
            var uiDispatcher = DispatcherHelper.UIDispatcher;
            if (uiDispatcher.CheckAccess())
            {
                this.NavigateToBase(module);
            }
            else
            {
                uiDispatcher.Invoke(new Action<NavigationModules>(this.NavigateToBase), module);
            }
        }

        private void Messenger_AppCoreStatusChanged(NotificationMessage<AppCoreStatuses> msg)
        {
            // Moves the registry work and the blocking UI Invoke off the thread that sent the
            // message.
            Task.Run(() => { this.Messenger_AppCoreStatusChangedBase(msg); });
        }

        private void Messenger_AppCoreStatusChangedBase(NotificationMessage<AppCoreStatuses> msg)
        {
            if (msg.Content == AppCoreStatuses.Ready)
            {
                try
                {
                    this.ExecuteCommandFromRegistry();
                }
                catch (Exception ex)
                {
                    // The task is not awaited, so a failure is logged here or it would be lost.
                    UtilityHelper.PrintLog(string.Format("[AppController] [Messenger_AppCoreStatusChanged] error: {0}", ex));
                }
            }
        }

        /// <summary>
        /// Checks the Ready status again, since the status may change between queuing the call and
        /// running it on the UI thread. Each case first switches the top-level page only if it
        /// differs, and then, where a subpage applies, switches that too.
        /// </summary>
        private async void NavigateToBase(NavigationModules module)
        {
            if (AppCoreService.Default.Status != AppCoreStatuses.Ready) return;

            var mainNavigation = ViewModelLocator.MainWindowVM.ActiveVM as VMMainNavigation;

            switch (module)
            {
                case NavigationModules.SyncSaveGames:
                    {
                        if (mainNavigation.CurrentPageID != MainNavigationType.MyGames)
                        {
                            mainNavigation.NavigateTo(MainNavigationType.MyGames);
                        }
                        // Yields to the dispatcher so the top-level page change is processed
                        // before the games subpage view model is read. The rest of the method
                        // resumes on the UI thread it started on.
                        await Task.Delay(1);
                        var gamesNavigation = mainNavigation.GamesNavigationVM;
                        if (gamesNavigation.CurrentPageID != Model.System.GamesNavigationType.LibraryAndActions)
                        {
                            gamesNavigation.NavigateTo(Model.System.GamesNavigationType.LibraryAndActions);
                        }
                    }
                    break;

                // Deals opens only a top-level page, so no yield or subpage step is needed.
                case NavigationModules.Deals:
                    {
                        if (mainNavigation.CurrentPageID != MainNavigationType.Games)
                        {
                            mainNavigation.NavigateTo(MainNavigationType.Games);
                        }
                    }
                    break;

                // Boost, Diagnose, Tweak and Defrag all open the utilities page and then pick
                // their own subpage after the same one-tick yield.
                case NavigationModules.Boost:
                    {
                        if (mainNavigation.CurrentPageID != MainNavigationType.Utilities)
                        {
                            mainNavigation.NavigateTo(MainNavigationType.Utilities);
                        }
                        await Task.Delay(1);
                        var utilitiesNavigation = mainNavigation.UtilitiesNavigationVM;
                        if (utilitiesNavigation.CurrentPageID != Model.System.UtilitiesNavigationType.BoostAndPerformance)
                        {
                            utilitiesNavigation.NavigateTo(Model.System.UtilitiesNavigationType.BoostAndPerformance);
                        }
                    }
                    break;

                case NavigationModules.Diagnose:
                    {
                        if (mainNavigation.CurrentPageID != MainNavigationType.Utilities)
                        {
                            mainNavigation.NavigateTo(MainNavigationType.Utilities);
                        }
                        await Task.Delay(1);
                        var utilitiesNavigation = mainNavigation.UtilitiesNavigationVM;
                        if (utilitiesNavigation.CurrentPageID != Model.System.UtilitiesNavigationType.Diagnostic)
                        {
                            utilitiesNavigation.NavigateTo(Model.System.UtilitiesNavigationType.Diagnostic);
                        }
                    }
                    break;

                case NavigationModules.Tweak:
                    {
                        if (mainNavigation.CurrentPageID != MainNavigationType.Utilities)
                        {
                            mainNavigation.NavigateTo(MainNavigationType.Utilities);
                        }
                        await Task.Delay(1);
                        var utilitiesNavigation = mainNavigation.UtilitiesNavigationVM;
                        if (utilitiesNavigation.CurrentPageID != Model.System.UtilitiesNavigationType.Tweak)
                        {
                            utilitiesNavigation.NavigateTo(Model.System.UtilitiesNavigationType.Tweak);
                        }
                    }
                    break;

                case NavigationModules.Defrag:
                    {
                        if (mainNavigation.CurrentPageID != MainNavigationType.Utilities)
                        {
                            mainNavigation.NavigateTo(MainNavigationType.Utilities);
                        }
                        await Task.Delay(1);
                        var utilitiesNavigation = mainNavigation.UtilitiesNavigationVM;
                        if (utilitiesNavigation.CurrentPageID != Model.System.UtilitiesNavigationType.Defrag)
                        {
                            utilitiesNavigation.NavigateTo(Model.System.UtilitiesNavigationType.Defrag);
                        }
                    }
                    break;

                // VR, like Deals, only switches the top-level page.
                case NavigationModules.VR:
                    {
                        if (mainNavigation.CurrentPageID != MainNavigationType.PCOptimization)
                        {
                            mainNavigation.NavigateTo(MainNavigationType.PCOptimization);
                        }                       
                    }
                    break;

                // Default and MyGames both open MyGames and reset the games subpage to the enum's
                // default value, which is the member whose value is zero.
                case NavigationModules.Default:
                case NavigationModules.MyGames:
                    {
                        if (mainNavigation.CurrentPageID != MainNavigationType.MyGames)
                        {
                            mainNavigation.NavigateTo(MainNavigationType.MyGames);
                        }
                        await Task.Delay(1);
                        var gamesNavigation = mainNavigation.GamesNavigationVM;
                        if (gamesNavigation.CurrentPageID != default(Model.System.GamesNavigationType))
                        {
                            gamesNavigation.NavigateTo(default(Model.System.GamesNavigationType));
                        }
                    }
                    break;
            }
        }
    }
}
