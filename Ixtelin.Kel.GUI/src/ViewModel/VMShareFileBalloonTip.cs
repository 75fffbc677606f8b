/*
 * View model of the shared-file balloon tip: it holds the tip text, and its close command raises
 * CloseTip for whoever shows the balloon.
 */
using System;
using System.Windows.Input;
using Ixtelin.WPF.Library.MVVM;

namespace Ixtelin.Kel.ViewModel
{
    public class VMShareFileBalloonTip : ViewModelBase
    {
        private string _shareFileTip;

        public VMShareFileBalloonTip()
        {
            this.CloseCommand = new RelayCommand(() =>
            {
                // Copied first so the null test and the call use the same delegate.
                var handler = this.CloseTip;
                if (handler != null) handler(this, EventArgs.Empty);
            });
        }

        public event EventHandler CloseTip;

        public string ShareFileTip
        {
            get { return this._shareFileTip; }
            set { Set(ref this._shareFileTip, value); }
        }

        public ICommand CloseCommand { get; private set; }
    }
}
