/*
 * Wraps a parameterless action as a command that is always enabled and ignores its parameter, and
 * because CanExecute never changes, the CanExecuteChanged accessors keep no handlers.
 */
using System;
using System.Windows.Input;

namespace Ixtelin.WPF.Library.MVVM
{
    /// <summary>
    /// A command that always can execute and runs one action.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action _execute;

        public RelayCommand(Action execute)
        {
            this._execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            this._execute();
        }
    }
}
