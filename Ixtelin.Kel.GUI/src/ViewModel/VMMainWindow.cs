/*
 * Main window view model: holds the tray icon image, the boost button flag, the active page and
 * the dialog host, and starts and stops the app core. StartApplication shows the main navigation
 * page and then starts AppCoreService. Cleanup stops the core and closes the tray window.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Ixtelin.Kel.Services.Commons;
using Ixtelin.Kel.ViewModel.Commons;
using Ixtelin.WPF.Library.MVVM;
using RzCommon;

namespace Ixtelin.Kel.ViewModel
{
    public class VMMainWindow : ViewModelBase
    {
        private ImageSource _notifyIconImageSource = Singleton<TrayIconRepository>.Instance.NormalStateIcon;
        private bool _isShowBoostButton = true;
        private object _activeVM;

        public VMMainWindow()
        {
            // SystemTrayWindow must be set before this command runs or Cleanup is called, since
            // both use it without a null check.
            this.HideSystemTrayWindowCommand = new RelayCommand(() => this.SystemTrayWindow.Hide());
        }

        public ImageSource NotifyIconImageSource
        {
            get { return this._notifyIconImageSource; }
            set { Set(ref this._notifyIconImageSource, value); }
        }

        public bool IsShowBoostButton
        {
            get { return this._isShowBoostButton; }
            set { Set(ref this._isShowBoostButton, value); }
        }

        /// <summary>
        /// The view model of the page that the main window shows.
        /// </summary>
        public object ActiveVM
        {
            get { return this._activeVM; }
            set { Set(ref this._activeVM, value); }
        }

        /// <summary>
        /// The panel over the main UI that holds the dialogs.
        /// </summary>
        public Panel ModalWindowsHost { get; set; }

        public Window SystemTrayWindow { get; set; }

        public ICommand HideSystemTrayWindowCommand { get; private set; }

        public void StartApplication()
        {
            this.ActiveVM = new VMMainNavigation();
            // Start sets Ready, which reaches AppController through the status message.
            AppCoreService.Default.Start();
        }

        public void Cleanup()
        {
            AppCoreService.Default.Stop();
            this.SystemTrayWindow.Close();
        }
    }
}
