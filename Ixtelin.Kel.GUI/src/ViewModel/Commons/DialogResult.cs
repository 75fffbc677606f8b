/*
 * Which button closed a dialog, passed to VMDialogWindow.Closed handlers in the event arguments.
 */
using System;

namespace Ixtelin.Kel.ViewModel.Commons
{
    public enum DialogResult
    {
        Confirm,
        Cancel
    }

    public class DialogClosedEventArgs : EventArgs
    {
        public DialogClosedEventArgs(DialogResult result)
        {
            this.Result = result;
        }

        public DialogResult Result { get; private set; }
    }
}
