/*
 * Hosts the application's main window and ties it to the shared main view model, the tray notify
 * icon and Win32 messages. When the window loads, it binds the view model, starts the application,
 * subscribes to messenger notifications and initializes the mouse, keyboard and gamepad proxies.
 * Boost, restore, save-sync and network messages add or remove entries in a tray-state list, and
 * SetTrayIcon sorts that list and shows the icon for the first entry. Resizing is tuned by WndProc
 * together with a thread mouse hook, which share the IsBorderPressed flag. Closing only hides the
 * window unless App.UserExit is set; in that case the hooks are removed and the view model is
 * cleaned up.
 */
#region

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Shell;
using Ixtelin.Kel.Model.Community;
using Ixtelin.Kel.Model.Core;
using Ixtelin.Kel.Model.Games;
using Ixtelin.Kel.Model.System;
using Ixtelin.Kel.Services;
using Ixtelin.Kel.Services.BigData;
using Ixtelin.Kel.Services.System;
using Ixtelin.Kel.Services.WindowsSystem;
using Ixtelin.Kel.View.Community;
using Ixtelin.Kel.View.Games;
using Ixtelin.Kel.ViewModel;
using Ixtelin.Kel.ViewModel.Commons;
using RzCommon;
using Ixtelin.WPF.Library;
using Ixtelin.WPF.Library.MVVM;
using Ixtelin.WPF.Library.MVVM.Messaging;
using Ixtelin.WPF.Library.MVVM.Threading;
using Window = System.Windows.Window;

#endregion

namespace Ixtelin.Kel.GUI
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Active tray icon states, used as a set because AddTrayIconState skips duplicates.
        /// NormalActive is present from the start and nothing in this class removes it, so the list
        /// keeps at least one entry for SetTrayIcon to read at index 0.
        /// </summary>
        private List<TrayIconState> _trayIconPrioritySet =
            new List<TrayIconState> {TrayIconState.NormalActive};

        /// <summary>
        /// Source of this window's handle. WndProc is added to it in OnSourceInitialized and
        /// removed from it in OnClosing.
        /// </summary>
        private HwndSource _hwndSource;
        /// <summary>
        /// Handle returned by SetWindowsHookEx. OnClosing sets it back to zero after unhooking, so
        /// the unhook runs only once.
        /// </summary>
        private IntPtr _hookHandle;
        /// <summary>
        /// Native handle of this window, which HookMessageProc posts its synthetic WM_NCLBUTTONUP
        /// to.
        /// </summary>
        private IntPtr _windowHandle;
        /// <summary>
        /// Keeps the hook delegate reachable from a field, so the garbage collector cannot free it
        /// while native code still holds a pointer to it.
        /// </summary>
        private HookProc _hookProc;
        /// <summary>
        /// One balloon tip view shared by boosting and restoring. It is created on demand and set
        /// back to null when BoostedAction or RestoredAction closes it.
        /// </summary>
        private BoostRestoreBalloonTipView _boostRestoreBalloonTipView;
        /// <summary>
        /// Window shown after a boost when the game desktop is enabled. RestoringAction closes it
        /// and clears the field.
        /// </summary>
        private ExitGameDesktopWindow _exitGameDesktopWindow;
        /// <summary>
        /// Exit confirmation dialog. It stays non-null while open, so repeated CloseWithTip
        /// commands show the same dialog instead of creating a new one.
        /// </summary>
        private VMDialogWindow _exitAppTipDialogWnd;
        /// <summary>
        /// True only around the state change in MainWindowShow_Executed, so OnWindowStateChanged
        /// skips data collection for that change.
        /// </summary>
        private bool _isShowing;

        /// <summary>
        /// Managed form of the Win32 hook callback. For a WH_MOUSE hook, wParam carries the mouse
        /// message id that HookMessageProc compares.
        /// </summary>
        public delegate IntPtr HookProc(int nCode, int wParam, IntPtr lParam);

        public enum HookType : int
        {
            WH_MOUSE = 7,
            WH_MOUSE_LL = 14
        }

        /// <summary>
        /// Message ids that WndProc and HookMessageProc compare against. WndProc casts every
        /// message to this enum, and ids not listed here fall through its switch untouched.
        /// </summary>
        public enum WM_MESSAGES : uint
        {
            WM_LBUTTONUP = 0x0202,
            WM_NCHITTEST = 0x0084,
            WM_NCMOUSELEAVE = 0x02A2,
            WM_NCLBUTTONDOWN = 0x00A1,
            WM_NCLBUTTONUP = 0x00A2
        }

        /// <summary>
        /// Set by WndProc when a hit test lands within 18 pixels of the bottom-right corner. On a
        /// nonclient mouse leave it is cleared only if no border drag is in progress.
        /// </summary>
        public bool IsBorderBottomRightMouseOver
        {
            get { return (bool) GetValue(IsBorderBottomRightMouseOverProperty); }
            set { SetValue(IsBorderBottomRightMouseOverProperty, value); }
        }

        public static readonly DependencyProperty IsBorderBottomRightMouseOverProperty =
            DependencyProperty.Register(
                "IsBorderBottomRightMouseOver", typeof(bool), typeof(MainWindow),
                new FrameworkPropertyMetadata(
                    false));

        /// <summary>
        /// True from a nonclient left-button down until the matching up, whether that up arrives
        /// through WndProc or is posted by HookMessageProc.
        /// </summary>
        public bool IsBorderPressed
        {
            get { return (bool) GetValue(IsBorderPressedProperty); }
            set { SetValue(IsBorderPressedProperty, value); }
        }

        public static readonly DependencyProperty IsBorderPressedProperty =
            DependencyProperty.Register(
                "IsBorderPressed", typeof(bool), typeof(MainWindow),
                new FrameworkPropertyMetadata(
                    false));

        #region API Methods

        /// <summary>
        /// When called with a zero module handle and the current thread id, the hook is local to
        /// this UI thread and receives only mouse messages meant for this thread's windows.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr SetWindowsHookEx(HookType idHook, HookProc lpfn, IntPtr hInstance,
            int threadId);

        [DllImport("user32.dll")]
        private static extern bool UnhookWindowsHookEx(IntPtr hhk);

        [DllImport("user32.dll")]
        private static extern IntPtr CallNextHookEx(IntPtr hhk, int nCode, int wParam, IntPtr lParam);

        /// <summary>
        /// Queues the message and returns at once, so WndProc handles it later on the dispatcher's
        /// message loop and not inside the hook callback.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern int PostMessage(IntPtr hWnd, int Msg, int wParam, int lParam);
        
        [DllImport("kernel32.dll", EntryPoint = "GetCurrentThreadId", ExactSpelling = true, CharSet = CharSet.Auto)]
        private static extern Int32 GetCurrentThreadId();

        #endregion
        
        /// <summary>
        /// Handlers are added with handledEventsToo set to true, so they still run when a child has
        /// already handled the focus event. Focus changes whose source is the window itself are
        /// ignored.
        /// </summary>
        private void HandleFocusEffects()
        {
            this.AddHandler(Keyboard.GotKeyboardFocusEvent,
                (RoutedEventHandler)((s, e) =>
                {
                    if (e.OriginalSource == this)
                        return;
                    MainWindow.AddFocusedEffect();
                    e.Handled = true;
                }), true);
            this.AddHandler(Keyboard.LostKeyboardFocusEvent,
                (RoutedEventHandler)((s, e) =>
                {
                    if (e.OriginalSource == this)
                        return;
                    MainWindow.RemoveFocusedEffect(e.OriginalSource);
                    e.Handled = true;
                }), true);
        }

        
        /// <summary>
        /// Reads Keyboard.FocusedElement rather than the event source. A UIElement gets a yellow
        /// drop shadow, and any other element is cast to TextElement and given a white background.
        /// </summary>
        private static void AddFocusedEffect()
        {
            IInputElement element = Keyboard.FocusedElement;
            if (element is UIElement)
            {
                (element as UIElement).Effect = new DropShadowEffect()
                {
                    Color = Colors.Yellow
                };
            }
            else
                (element as TextElement).Background = new SolidColorBrush(Colors.White);
        }

        /// <summary>
        /// Undoes AddFocusedEffect for the element that lost focus, using the same UIElement or
        /// TextElement split.
        /// </summary>
        private static void RemoveFocusedEffect(object obj)
        {
            if (obj is UIElement)
                (obj as UIElement).Effect = null;
            else
                (obj as TextElement).Background = null;
        }

        private static List<object> _focusedElements = new List<object>();

        /// <summary>
        /// InitializeComponent must run first so the named XAML elements exist. The command
        /// bindings, Loaded handler, click handler, Alt+F4 interception and the initial minimum
        /// size are set up after it.
        /// </summary>
        public MainWindow()
        {
            InitializeComponent();
            InitWindowStateCommandBinding();
            WindowStartupLocation = WindowStartupLocation.CenterScreen;
            
            this.Loaded += MainWindow_Loaded;

            // A left click that reaches the window without being handled by a child calls
            // NavigationProxy.Navigate with this window and true, then marks the click handled.
            MouseLeftButtonDown += (s, e) =>
            {
                NavigationProxy.Navigate(this, true);
                e.Handled = true;
            }; 
            PreviewKeyDown += MainWindow_PreviewKeyDown;
            SetMinSize();
        }

        #region Loaded event handler

        /// <summary>
        /// The view model receives its modal host panel and tray window before StartApplication
        /// runs. The message registrations and input proxy setup follow in a fixed order.
        /// </summary>
        private async void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            Activate();

            var viewModel = ViewModelLocator.MainWindowVM;
            viewModel.ModalWindowsHost = ModelWindowPanel;
            viewModel.SystemTrayWindow = new SystemTrayWindow();

            DataContext = viewModel;
            viewModel.StartApplication();
            RegisterBoostAndRestoreNotificationMessage();
            RegisterShareFileTipNotificationMessage();
            RegisterLanguageChangedMessage();
            RegisterGameSaveSyncStateChangedNotificationMessage();
            RegisterNetworkStateChangedNotification();

            MouseProxy.Initialize();
            KeyboardProxy.Initialize();
            Gamepad.Initialize();

            // Yields to the dispatcher for 50 ms before setting Opacity to 1. Because the method
            // is async void, any exception thrown after this point goes to the dispatcher.
            await Task.Delay(50);

            Opacity = 1;
        }

        #endregion

        #region Window state

        /// <summary>
        /// Recomputes the minimum size on every window state change, because the work area it
        /// depends on can differ between monitors.
        /// </summary>
        protected override void OnStateChanged(EventArgs e)
        {
            SetMinSize();
            base.OnStateChanged(e);
        }

        /// <summary>
        /// make window can not smaller than workarea
        /// </summary>
        private void SetMinSize()
        {
            // Caps the minimum at 1366x728 or the work area, whichever is smaller, and snaps the
            // size to a dimension the work area limits. Example: a 1280x1024 work area gives
            // MinWidth 1280, which equals the work area width, so Width is forced to 1280.
            // MinHeight becomes 728, which is not the work area height, so Height is left
            // unchanged.
            this.MinWidth = Math.Min(SystemParameters.WorkArea.Width, 1366);
            this.MinHeight = Math.Min(SystemParameters.WorkArea.Height, 728);
            if (this.MinWidth == SystemParameters.WorkArea.Width)
            {
                this.Width = this.MinWidth;
            }

            if (this.MinHeight == SystemParameters.WorkArea.Height)
            {
                this.Height = this.MinHeight;
            }
        }

        /// <summary>
        /// Only observes messages: it never sets handled and always returns zero, so default window
        /// processing still runs for every message.
        /// </summary>
        private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            switch ((WM_MESSAGES) msg)
            {
                case WM_MESSAGES.WM_NCHITTEST:
                    Point mousePos = GetMouseLocationFromLParam(lParam);
                    // Checks whether the cursor is within 0 to 18 DIPs of both the right and
                    // bottom edges. Example: with ActualWidth 1366 and a mouse X of 1355 the gap
                    // is 11, which passes the check. Inside the corner, the resize border widens
                    // to 18 so the corner becomes a grab area; elsewhere it narrows to 2.
                    if (((ActualWidth - mousePos.X) <= 18)
                        && ((ActualWidth - mousePos.X) >= 0)
                        && ((ActualHeight - mousePos.Y) <= 18)
                        && ((ActualHeight - mousePos.Y) >= 0))
                    {
                        IsBorderBottomRightMouseOver = true;
                        WindowChrome.GetWindowChrome(this).ResizeBorderThickness = new Thickness(18);
                    }
                    else
                    {
                        IsBorderBottomRightMouseOver = false;
                        WindowChrome.GetWindowChrome(this).ResizeBorderThickness = new Thickness(2);
                    }
                    break;
                // Keeps the corner highlight on while the border is pressed, so it does not
                // flicker off during a resize drag.
                case WM_MESSAGES.WM_NCMOUSELEAVE:
                    if (!IsBorderPressed)
                    {
                        IsBorderBottomRightMouseOver = false;
                    }
                    break;
                // The glass frame is set to zero thickness during a nonclient press and restored
                // to 1 on release.
                case WM_MESSAGES.WM_NCLBUTTONDOWN:
                    IsBorderPressed = true;
                    WindowChrome.GetWindowChrome(this).GlassFrameThickness = new Thickness(0);
                    break;
                case WM_MESSAGES.WM_NCLBUTTONUP:
                    IsBorderPressed = false;
                    WindowChrome.GetWindowChrome(this).GlassFrameThickness = new Thickness(1);
                    break;
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// Called for this thread's mouse messages. A client-area left-button up that arrives while
        /// IsBorderPressed is still true is turned into a posted WM_NCLBUTTONUP, so WndProc clears
        /// the flag and restores the glass frame. CallNextHookEx is always called so later hooks
        /// still see the message.
        /// </summary>
        private IntPtr HookMessageProc(int nCode, int wParam, IntPtr lParam)
        {
            WM_MESSAGES message = (WM_MESSAGES) wParam;

            if ((message == WM_MESSAGES.WM_LBUTTONUP) && IsBorderPressed)
            {
                PostMessage(_windowHandle, (int) WM_MESSAGES.WM_NCLBUTTONUP, 0, 0);
            }

            return CallNextHookEx(_hookHandle, nCode, wParam, lParam);
        }

        /// <summary>
        /// The result is in this window's device-independent units, which is why WndProc can
        /// compare it directly with ActualWidth and ActualHeight.
        /// </summary>
        public Point GetMouseLocationFromLParam(IntPtr lParam)
        {
            // WM_NCHITTEST packs screen x in the low word and y in the high word. The low word is
            // sign-extended, so x stays negative on monitors to the left of the primary one.
            return (this.PointFromScreen(new Point((short)(lParam.ToInt32() & 0xffff), (lParam.ToInt32() >> 16))));
        }

        #endregion

        #region Game boost and restore notify logic

        /// <summary>
        /// Register the message of game boost and restore notification.
        /// </summary>
        private void RegisterBoostAndRestoreNotificationMessage()
        {
            // Messenger registration keyed on this window as the recipient. The three Register*
            // methods below follow the same pattern.
            Messenger.Default.Register<GameBoostAndRestoreNotifyMessage>(this,
                ReceivedBoostAndRestoreNotificationMessage);
        }

        /// <summary>
        /// Mehtod for received the message of game boost and restore notification.
        /// </summary>
        /// <param name="msg">The message.</param>
        private void ReceivedBoostAndRestoreNotificationMessage(GameBoostAndRestoreNotifyMessage msg)
        {
            // Each lifecycle state maps to one action, and states not listed here are ignored.
            switch (msg.State)
            {
                case BoostOrRestoreState.Boosting:
                    BoostingAction(msg);
                    break;
                case BoostOrRestoreState.Boosted:
                    BoostedAction();
                    break;
                case BoostOrRestoreState.Restoring:
                    RestoringAction(msg);
                    break;
                case BoostOrRestoreState.Restored:
                    RestoredAction();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Received GameBoostAndRestoreNotifyMessage when game is boosting.
        /// </summary>
        /// <param name="msg">The message.</param>
        private void BoostingAction(GameBoostAndRestoreNotifyMessage msg)
        {
            // 1. Icon of system and tray is switched to active grean icon.
            // 2. Popup the balloon tip for boosting.
            DispatcherHelper.Invoke(() =>
            {
                // The tray icon changes before the early returns below, so it switches even when
                // the balloon tip is suppressed.
                AddTrayIconState(TrayIconState.GameBoosted);
                SetTrayIcon();

                if (msg.IsStartingWithWindows)
                {
                    //If starting with Windows is processing, don't show the ballon tip window.
                    return;
                }

                if (msg.IsStartFromLauncher || msg.IsBoostFromSystemTrayWindow)
                {
                    //If boosting game is starting from launcher or SystemTray window, don't show the ballon tip window.
                    return;
                }
                else
                {
                    // Reuses the tip view if one is still open from an earlier message.
                    if (_boostRestoreBalloonTipView == null)
                    {
                        _boostRestoreBalloonTipView = new BoostRestoreBalloonTipView();
                    }

                    // No timeout is passed, unlike the share-file tip's 5000, so this tip stays
                    // until BoostedAction or RestoredAction closes it.
                    appNotifyIcon.ShowCustomBalloonTip(_boostRestoreBalloonTipView, PopupAnimation.Slide, null);
                }
            });
        }

        /// <summary>
        /// Received GameBoostAndRestoreNotifyMessage when game is boosted done.
        /// </summary>
        private void BoostedAction()
        {
            //Disable the Boost button when game is boosted done.
            ViewModelLocator.MainWindowVM.IsShowBoostButton = false;

            // The view model flag above is set on the calling thread, while the window and balloon
            // work here runs synchronously on the UI thread.
            DispatcherHelper.Invoke(() =>
            {
                var isShowGameDesktop = ServiceLocator.GameBoostService.CheckGameDesktopEnable();
                
                if (isShowGameDesktop)
                {
                    // An earlier window is closed first, as RestoringAction closes only the
                    // latest one it holds.
                    if (_exitGameDesktopWindow != null)
                    {
                        _exitGameDesktopWindow.Close();
                    }
                    _exitGameDesktopWindow = new ExitGameDesktopWindow();
                    // The game desktop window is shown without being activated, so keyboard focus
                    // stays where it was.
                    _exitGameDesktopWindow.ShowActivated = false;
                    _exitGameDesktopWindow.Show();
                }

                // The boosting tip is closed once the boost completes, and the field is cleared so
                // the next message creates a new view.
                if (_boostRestoreBalloonTipView != null)
                {
                    appNotifyIcon.CloseCustomBalloonTip(_boostRestoreBalloonTipView);
                    _boostRestoreBalloonTipView = null;
                }
            });
        }

        /// <summary>
        /// Received GameBoostAndRestoreNotifyMessage when game is restoring. 
        /// </summary>
        /// <param name="msg">The message.</param>
        private void RestoringAction(GameBoostAndRestoreNotifyMessage msg)
        {
            // Only the launcher and tray-window flags suppress the restoring tip;
            // IsStartingWithWindows is not checked in this branch.
            DispatcherHelper.Invoke(() =>
            {
                // 1. Popup the balloon tip for restoring.
                if (!msg.IsStartFromLauncher && !msg.IsBoostFromSystemTrayWindow)
                {
                    if (_boostRestoreBalloonTipView == null)
                    {
                        _boostRestoreBalloonTipView = new BoostRestoreBalloonTipView();
                    }

                    appNotifyIcon.ShowCustomBalloonTip(_boostRestoreBalloonTipView, PopupAnimation.Slide, null);
                }

                // The field is nulled after closing, so a later BoostedAction does not close the
                // same window again.
                if (_exitGameDesktopWindow != null)
                {
                    _exitGameDesktopWindow.Close();
                    _exitGameDesktopWindow = null;
                }
            });
        }

        /// <summary>
        /// Received GameBoostAndRestoreNotifyMessage when game is restored done. 
        /// </summary>
        private void RestoredAction()
        {
            //Enable the Boost button when game is restored done.
            ViewModelLocator.MainWindowVM.IsShowBoostButton = true;

            // Removing GameBoosted lets SetTrayIcon fall back to the highest-priority state that
            // is still active.
            DispatcherHelper.Invoke(() =>
            {
                // 1. Icon of system and tray is switched back to white icon.
                // 2. Close balloon tip window.
                RemoveTrayIconState(TrayIconState.GameBoosted);
                SetTrayIcon();

                if (_boostRestoreBalloonTipView != null)
                {
                    appNotifyIcon.CloseCustomBalloonTip(_boostRestoreBalloonTipView);
                    _boostRestoreBalloonTipView = null;
                }
            });
        }

        /// <summary>
        /// Register the message of game save sync state changed.
        /// </summary>
        private void RegisterGameSaveSyncStateChangedNotificationMessage()
        {
            Messenger.Default.Register<NotificationMessage<GameSaveSyncState>>(this,
                ReceivedGameSaveSyncStateChangedNotificationMessage);
        }

        /// <summary>
        /// Mehtod for received the message of game save sync state changed.
        /// </summary>
        /// <param name="msg">The message.</param>
        private void ReceivedGameSaveSyncStateChangedNotificationMessage(NotificationMessage<GameSaveSyncState> msg)
        {
            // Queued with BeginInvoke and not run synchronously. Any state other than IsSyncing
            // removes the sync icon state.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // The sync icon is shown while syncing is in progress and removed otherwise.
                if (msg.Content == GameSaveSyncState.IsSyncing)
                {
                    AddTrayIconState(TrayIconState.GameSavesSync);
                    SetTrayIcon();
                }
                else
                {
                    RemoveTrayIconState(TrayIconState.GameSavesSync);
                    SetTrayIcon();
                }
            }));
        }

        /// <summary>
        /// Register the message about network status has been changed.
        /// </summary>
        public void RegisterNetworkStateChangedNotification()
        {
            Messenger.Default.Register<NotificationMessage<NetworkChangedNotifyMessage>>(this,
                ReceivedNetworkChangedNotifyMessage);
        }

        /// <summary>
        /// Mehtod for received the message about network status has been changed.
        /// </summary>
        /// <param name="msg">The message.</param>
        private void ReceivedNetworkChangedNotifyMessage(NotificationMessage<NetworkChangedNotifyMessage> msg)
        {
            // Manual offline mode and any status other than Available both add OfflineMode.
            // Available removes it; adding NormalActive then changes nothing, because that state
            // is always present and duplicates are skipped.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Manual offline mode
                if (msg.Content.IsManualOfflineMode)
                {
                    AddTrayIconState(TrayIconState.OfflineMode);
                    SetTrayIcon();
                }
                else
                {
                    if (msg.Content.Status != NetworkStatus.Available)
                    {
                        AddTrayIconState(TrayIconState.OfflineMode);
                        SetTrayIcon();
                    }
                    else
                    {
                        RemoveTrayIconState(TrayIconState.OfflineMode);
                        AddTrayIconState(TrayIconState.NormalActive);
                        SetTrayIcon();
                    }
                }
            });
        }

        private void RegisterShareFileTipNotificationMessage()
        {
            // The view model is a shared instance, and each tip adds a CloseTip handler to it.
            // Each handler removes itself when it runs, so it closes its tip only once.
            Messenger.Default.Register<ShareFileTipNotificationMessage>(this, (msg) =>
            {
                // The message content goes onto the shared view model on the sending thread; only
                // building and showing the view is dispatched to the UI thread.
                var balloonTipVM = ViewModelLocator.ShareFileBalloonTipVM;
                balloonTipVM.ShareFileTip = msg.ShareFileTip;

                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    var tipView = new ShareFileBalloonTipView
                    {
                        DataContext = balloonTipVM
                    };

                    // Declared as null first so the delegate can refer to itself when it
                    // unsubscribes.
                    EventHandler closeTip = null;
                    closeTip = delegate(object s, EventArgs e)
                    {
                        balloonTipVM.CloseTip -= closeTip;
                        DispatcherHelper.CheckBeginInvokeOnUI(() =>
                        {
                            appNotifyIcon.CloseCustomBalloonTip(tipView);
                        });
                    };
                    balloonTipVM.CloseTip += closeTip;
                    // This tip closes on its own after 5000 ms if CloseTip is not raised first.
                    appNotifyIcon.ShowCustomBalloonTip(tipView, PopupAnimation.Scroll, 5000);
                });
            });
        }

        #endregion Game boost and restore notify logic

        #region Constructor

        /// <summary>
        /// The window handle exists by this point, so both the WndProc hook and the thread mouse
        /// hook are attached here rather than in the constructor.
        /// </summary>
        protected override async void OnSourceInitialized(EventArgs e)
        {
            base.OnSourceInitialized(e);

            // Set the _hwndSource.  
            _hwndSource = PresentationSource.FromVisual(this) as HwndSource;

            // Attach the handle to the windows message hook.  
            if (_hwndSource != null)
            {
                _hwndSource.AddHook(WndProc);
            }


            _windowHandle = new WindowInteropHelper(this).Handle;
            // Stored in a field before being passed to native code; see the field comment.
            _hookProc = HookMessageProc;
            // Hooks only this UI thread's mouse input, which is where the nonclient messages that
            // WndProc tracks are processed.
            _hookHandle = SetWindowsHookEx(HookType.WH_MOUSE, _hookProc, IntPtr.Zero, GetCurrentThreadId());
            // Waits one second before setting the glass frame thickness, the same value that
            // WndProc and MainWindowShow_Executed later restore.
            await Task.Delay(1000);
            WindowChrome.GetWindowChrome(this).GlassFrameThickness = new Thickness(1);
        }

        protected override void OnClosed(EventArgs e)
        {
            // Disposing the notify icon before base close removes the tray icon along with the
            // window.
            appNotifyIcon.Dispose();

            base.OnClosed(e);
        }

        protected override void OnClosing(CancelEventArgs e)
        {
            //we do not close the application directly,just hide in the task bar
            //so when we use the logoff option,it will send the exit comand
            //we must catch it,and confirm we should close the app and release the resources
            if (!App.UserExit)
            {
                //hide the task bar
                AppCommands.Hide.Execute(null, Application.Current.MainWindow);
                // The close is cancelled after the Hide command runs, so the window only minimizes
                // and hides while the app keeps running.
                e.Cancel = true;
            }
            else
            {
                //cleanup the resource used
                ViewModelLocator.MainWindowVM.Cleanup();

                // Unhooks only while a handle is held, then zeroes it so the unhook cannot repeat.
                if (_hookHandle != IntPtr.Zero)
                {
                    UnhookWindowsHookEx(_hookHandle);
                    _hookHandle = IntPtr.Zero;
                }

                if (_hwndSource != null)
                {
                    _hwndSource.RemoveHook(WndProc);
                }
            }

            // Base closing logic runs in both branches, with e.Cancel already decided.
            base.OnClosing(e);
        }

        #endregion

        #region Fade animation

        /// <summary>
        /// Fades the window.
        /// </summary>
        private void FadeWindow()
        {
            //<!-- http://stackoverflow.com/questions/766572/problem-in-animating-the-opacity-property-of-a-system-windows-window
            AllowsTransparency = true;
            // Animates opacity from 0 to 1 over three seconds. WPF accepts AllowsTransparency only
            // before the window is shown, so this must run before the first Show.
            var fadeWindowAnimation = new DoubleAnimation()
                {
                    From = 0,
                    To = 1,
                    Duration = new Duration(TimeSpan.FromSeconds(3)),
                };
            // The completion handler only detaches itself from the animation.
            EventHandler handler = null;
            handler = delegate
            {
                fadeWindowAnimation.Completed -= handler;
            };
            fadeWindowAnimation.Completed += handler;
            this.BeginAnimation(UIElement.OpacityProperty, fadeWindowAnimation);
        }

        #endregion

        #region Command for app

        /// <summary>
        /// Close, CloseWithTip, Show and Hide have no CanExecute handler, so they are always
        /// enabled. Minimize, Maximize and Normal are disabled while the window is already in that
        /// state.
        /// </summary>
        private void InitWindowStateCommandBinding()
        {
            var closeCommandBinding = new CommandBinding(AppCommands.Close);
            closeCommandBinding.Executed += MainWindowClose_Executed;
            this.CommandBindings.Add(closeCommandBinding);

            var closeWithTipCommandBinding = new CommandBinding(AppCommands.CloseWithTip);
            closeWithTipCommandBinding.Executed += MainWindowCloseWithTip_Executed;
            this.CommandBindings.Add(closeWithTipCommandBinding);

            var minimizeCommandBinding = new CommandBinding(
                AppCommands.Minimize,
                MainWindowMinimize_Executed,
                MainWindowMinimize_CanExecute);
            this.CommandBindings.Add(minimizeCommandBinding);

            var maximizeCommandBinding = new CommandBinding(
                AppCommands.Maximize,
                MainWindowMaximize_Executed,
                MainWindowMaximize_CanExecute);
            this.CommandBindings.Add(maximizeCommandBinding);

            var normalCommandBinding = new CommandBinding(
                AppCommands.Normal,
                MainWindowNormal_Executed,
                MainWindowNormal_CanExecute);
            this.CommandBindings.Add(normalCommandBinding);

            var showCommandBinding = new CommandBinding(AppCommands.Show, MainWindowShow_Executed);
            this.CommandBindings.Add(showCommandBinding);

            var hideCommandBinding = new CommandBinding(AppCommands.Hide, MainWindowHide_Executed);
            this.CommandBindings.Add(hideCommandBinding);
        }

        /// <summary>
        /// Show is called only when the window is hidden, but Activate always runs so an already
        /// visible window is brought to the front.
        /// </summary>
        private void ShowWindowCore()
        {
            if (!IsVisible)
            {
                Show();
            }
            Activate();
        }

        /// <summary>
        /// After restoring, the normal state is saved in UserConfig. If the repository has no
        /// UserConfig entry, or the entry is of another type, saving is skipped.
        /// </summary>
        private void MainWindowNormal_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            WindowState = WindowState.Normal;

            ShowWindowCore();


            var userConfig = DataRepository.Default["UserConfig"] as UserConfig;

            if (userConfig != null)
            {
                userConfig.LastWindowState = WindowState.Normal;
            }
        }

        private void MainWindowNormal_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !(WindowState == WindowState.Normal);
        }

        private void MainWindowMaximize_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            WindowState = WindowState.Maximized;

            ShowWindowCore();

            var userConfig = DataRepository.Default["UserConfig"] as UserConfig;
            // Saved the same way as in MainWindowNormal_Executed.
            if (userConfig != null) userConfig.LastWindowState = WindowState.Maximized;
        }

        private void MainWindowMaximize_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !(WindowState == WindowState.Maximized);
        }

        /// <summary>
        /// Unlike Normal and Maximize, minimizing is not saved to UserConfig.
        /// </summary>
        private void MainWindowMinimize_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void MainWindowMinimize_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !(WindowState == WindowState.Minimized);
        }

        /// <summary>
        /// Waits 100 ms, shows and activates the window, then restores it from minimized with
        /// _isShowing set so that state change is not collected. After another 500 ms the glass
        /// frame is set back to 1, after Hide set it to 0.
        /// </summary>
        private async void MainWindowShow_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            await Task.Delay(100);

            ShowWindowCore();

            _isShowing = true;
            if (this.WindowState == WindowState.Minimized)
                WindowState = WindowState.Normal;
            _isShowing = false;
            await Task.Delay(500);
            WindowChrome.GetWindowChrome(this).GlassFrameThickness = new Thickness(1);
        }

        /// <summary>
        /// Hides only if the window is still minimized after 200 ms, so a Show command that
        /// restored it in the meantime wins.
        /// </summary>
        private async void MainWindowHide_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            WindowChrome.GetWindowChrome(this).GlassFrameThickness = new Thickness(0);
            WindowState = WindowState.Minimized;
            await Task.Delay(200);

            if (WindowState == WindowState.Minimized)
                Hide();
        }

        private void MainWindowClose_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (CheckIsSharingFileWhenExit())
            {
                return;
            }

            App.ShutdownApp();
        }

        /// <summary>
        /// The Closed handler is attached only when the dialog is created, so each dialog gets
        /// exactly one. It clears the field before shutdown so a cancelled dialog is rebuilt next
        /// time.
        /// </summary>
        private void MainWindowCloseWithTip_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            if (CheckIsSharingFileWhenExit())
            {
                return;
            }

            if (_exitAppTipDialogWnd == null)
            {
                _exitAppTipDialogWnd = ViewModelLocator.DialogWindowVM;
                _exitAppTipDialogWnd.Caption = UtilityHelper.GetStringResources("ConfirmTitle");
                _exitAppTipDialogWnd.Content = UtilityHelper.GetStringResources("Systray_ExitTipTitle");
                _exitAppTipDialogWnd.CancelButtonContent = UtilityHelper.GetStringResources("NoTitle");
                _exitAppTipDialogWnd.ConfirmButtonContent = UtilityHelper.GetStringResources("YesTitle");
                _exitAppTipDialogWnd.ShowCancelButton = true;
                _exitAppTipDialogWnd.Closed += (s, args) =>
                {
                    _exitAppTipDialogWnd = null;
                    if (args.Result == ViewModel.Commons.DialogResult.Confirm)
                    {
                        App.ShutdownApp();
                    }
                };
            }

            _exitAppTipDialogWnd.Show();
        }

        private bool CheckIsSharingFileWhenExit()
        {
            return false;
        }

        #endregion

        #region Click sound


        /// <summary>
        /// Plays a click sound chosen from the button's type for any click whose original source is
        /// a ButtonBase.
        /// </summary>
        private void LayoutRoot_ButtonBase_Click(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is ButtonBase)
            {
                var type = PlaySoundService.GetSoundType(e.OriginalSource as ButtonBase);
                PlaySoundService.PlaySoundAsync(type);
            }
        }

        /// <summary>
        /// Focus sounds play only for list box items and menu items, not for every element that
        /// gets focus.
        /// </summary>
        private void LayoutRoot_FrameworkElement_GotFocus(object sender, RoutedEventArgs e)
        {
            if (Keyboard.FocusedElement is ListBoxItem || Keyboard.FocusedElement is MenuItem)

            {
                PlaySoundService.PlaySoundAsync(SoundType.Focus);
            }
        }

        private void TrayIconContextMenu_MouseEnter(object sender, MouseEventArgs e)
        {
            PlaySoundService.PlaySoundAsync(SoundType.Focus);
        }

        #endregion

        #region disable browser type navigation

        //when the Main view model cannot show the content, 
        //the buttons still can be focus and using tab,arrow key to navigate 
        //But the content is missing

        protected override void OnManipulationBoundaryFeedback(ManipulationBoundaryFeedbackEventArgs e)
        {
            // Suppress system back gesture action.
            e.Handled = true;
        }

        #endregion disable browser type navigation

        #region Language changed

        /// <summary>
        /// On a language change, the two tray menu headers are read again from the string
        /// resources.
        /// </summary>
        public void RegisterLanguageChangedMessage()
        {
            Messenger.Default.Register<NotificationMessage<LanguageType>>(this,
                (msg) =>
                {
                    this.miSystrayShowWindow.Header = UtilityHelper.GetStringResources("Systray_ShowWindowTitle");
                    this.miSystrayExit.Header = UtilityHelper.GetStringResources("Systray_ExitTitle");
                });
        }

        /// <summary>
        /// System key entry.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">System key.</param>
        private void MainWindow_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //Prevent users from exiting the application via "alt+f4"
            Key key = (e.Key == Key.System ? e.SystemKey : e.Key);
            // Alt+F4 arrives as Key.System with the real key in SystemKey, so it is unwrapped
            // first. The match needs Alt alone as the modifier; the key runs the Hide command and
            // is marked handled.
            if (Keyboard.Modifiers == ModifierKeys.Alt && key == Key.F4)
            {
                AppCommands.Hide.Execute(null, this);
                e.Handled = true;
            }
        }

        #endregion

        #region Icon Switch

        /// <summary>
        /// Sorts the state list, then shows the icon for the entry at index 0. States without a
        /// case leave the current icon unchanged.
        /// </summary>
        private void SetTrayIcon()
        {
            if (_trayIconPrioritySet.Count < 0)
            {
                return;
            }

            ReSort(ref _trayIconPrioritySet);

            var currentState = _trayIconPrioritySet[0];
            switch (currentState)
            {
                case TrayIconState.NormalActive:
                    ViewModelLocator.MainWindowVM.NotifyIconImageSource =
                        Singleton<TrayIconRepository>.Instance.NormalStateIcon;
                    break;
                case TrayIconState.OfflineMode:
                    ViewModelLocator.MainWindowVM.NotifyIconImageSource =
                        Singleton<TrayIconRepository>.Instance.OfflineStateIcon;
                    break;
                case TrayIconState.GameSavesSync:
                    ViewModelLocator.MainWindowVM.NotifyIconImageSource =
                        Singleton<TrayIconRepository>.Instance.SyncingGameSavesIcon;
                    break;
                case TrayIconState.GameBoosted:
                    ViewModelLocator.MainWindowVM.NotifyIconImageSource =
                        Singleton<TrayIconRepository>.Instance.BoostedStateIcon;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Skips states that are already present, so each state appears at most once.
        /// </summary>
        private void AddTrayIconState(TrayIconState state)
        {
            if (_trayIconPrioritySet.Any(s => s == state))
            {
                return;
            }

            _trayIconPrioritySet.Add(state);
        }

        /// <summary>
        /// Removing a state that is not in the list does nothing.
        /// </summary>
        private void RemoveTrayIconState(TrayIconState state)
        {
            if (!_trayIconPrioritySet.Any(s => s == state))
            {
                return;
            }

            _trayIconPrioritySet.Remove(state);
        }

        /// <summary>
        /// Sorts the tray icon states by priority.
        /// </summary>
        /// <param name="trayIconPrioritySet">The tray icon states.</param>
        private void ReSort(ref List<TrayIconState> trayIconPrioritySet)
        {
            // Sorts ascending by the enum's underlying values, so the state with the smallest
            // value becomes the shown icon no matter the order states were added in.
            if (trayIconPrioritySet.Count <= 0)
            {
                return;
            }

            trayIconPrioritySet.Sort();
        }

        #endregion Icon Switch

        #region SizeChanged Event handler

        /// <summary>
        /// Called when OnWindowStateChanged. 
        /// </summary>
        /// <param name="sender">The main window instance.</param>
        /// <param name="e">The event args.</param>
        private void OnWindowStateChanged(object sender, EventArgs e)
        {
            // Only Maximized and Normal trigger data collection; Minimized is ignored, as is the
            // restore done by MainWindowShow_Executed.
            if (_isShowing) return;
            if (this.WindowState == WindowState.Maximized)
            {
                CollectWindowMaximum();
                return;
            }

            if (this.WindowState == WindowState.Normal)
            {
                CollectWindowNormal();
                return;
            }
        }

        /// <summary>
        /// Returns quietly when the detect module is unavailable; otherwise it records the maximize
        /// and writes the data to file. Being async void, the caller does not wait for it.
        /// </summary>
        private async void CollectWindowMaximum()
        {
            var detectModule = DCSService.GetDetectModule<IWindowDetectModule>();
            if (detectModule == null)
                return;
            detectModule.MaximumViaMainUI();
            await detectModule.TrySerializeAvroDataToFileAsync();
        }

        /// <summary>
        /// Same flow as CollectWindowMaximum, but records a change to normal size.
        /// </summary>
        private async void CollectWindowNormal()
        {
            var detectModule = DCSService.GetDetectModule<IWindowDetectModule>();
            if (detectModule == null)
                return;
            detectModule.NormalSizeViaMainUI();
            await detectModule.TrySerializeAvroDataToFileAsync();
        }

        #endregion

        #region Show systray window

        /// <summary>
        /// A right-click on the notify icon runs the view model's HideSystemTrayWindowCommand.
        /// </summary>
        private void OnNotifyIconRightClick(object sender, RoutedEventArgs e)
        {
            ViewModelLocator.MainWindowVM.HideSystemTrayWindowCommand.Execute(null);
        }

        #endregion Systray window
    }
}
