/*
 * View model of an in-window dialog. Show wraps the instance in a ContentControl, adds it to the
 * main window's ModalWindowsHost and executes AppCommands.Show. The confirm or cancel command
 * removes that control and raises Closed with the matching DialogResult.
 * ViewModelLocator.DialogWindowVM returns a new instance on each read, so a caller keeps its own
 * reference to subscribe to Closed and call Show.
 */
using System;
using System.Windows.Controls;
using System.Windows.Input;
using Ixtelin.Kel.Model.System;
using Ixtelin.WPF.Library.MVVM;

namespace Ixtelin.Kel.ViewModel.Commons
{
    /// <summary>
    /// A dialog shown over the main UI, in the main window's modal host.
    /// </summary>
    public class VMDialogWindow : ViewModelBase
    {
        private string _caption;
        private string _content;
        private string _cancelButtonContent;
        private string _confirmButtonContent;
        private bool _showCancelButton;
        /// <summary>
        /// The control that hosts this dialog while it is shown, else null.
        /// </summary>
        private ContentControl _view;

        public VMDialogWindow()
        {
            this.ConfirmCommand = new RelayCommand(() => this.Close(DialogResult.Confirm));
            this.CancelCommand = new RelayCommand(() => this.Close(DialogResult.Cancel));
        }

        public event EventHandler<DialogClosedEventArgs> Closed;

        public string Caption
        {
            get { return this._caption; }
            set { Set(ref this._caption, value); }
        }

        public string Content
        {
            get { return this._content; }
            set { Set(ref this._content, value); }
        }

        public string CancelButtonContent
        {
            get { return this._cancelButtonContent; }
            set { Set(ref this._cancelButtonContent, value); }
        }

        public string ConfirmButtonContent
        {
            get { return this._confirmButtonContent; }
            set { Set(ref this._confirmButtonContent, value); }
        }

        public bool ShowCancelButton
        {
            get { return this._showCancelButton; }
            set { Set(ref this._showCancelButton, value); }
        }

        public ICommand ConfirmCommand { get; private set; }

        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// Puts the dialog over the main UI and brings the window forward, since it may be hidden
        /// in the tray.
        /// </summary>
        public void Show()
        {
            var host = ViewModelLocator.MainWindowVM.ModalWindowsHost;
            // Reuses the existing control, so a second Show before closing does not add the dialog
            // twice.
            if (this._view == null)
            {
                this._view = new ContentControl { Content = this };
                host.Children.Add(this._view);
            }

            // Executed with the host as target, so the routed command climbs to the main window's
            // bindings.
            AppCommands.Show.Execute(null, host);
        }

        private void Close(DialogResult result)
        {
            ViewModelLocator.MainWindowVM.ModalWindowsHost.Children.Remove(this._view);
            // Cleared so a later Show builds and adds a new control.
            this._view = null;
            // Copied to a local before the null test, so the test and the call use the same
            // delegate.
            var handler = this.Closed;
            if (handler != null) handler(this, new DialogClosedEventArgs(result));
        }
    }
}
