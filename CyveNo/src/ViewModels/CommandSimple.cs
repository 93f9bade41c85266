/*
 * Wraps a parameterless Action as an ICommand; the binding parameter is ignored, the command is
 * executable exactly when an action was given, and availability is re-checked on WPF's
 * CommandManager requery.
 */
using System;
using System.Windows.Input;

namespace CyveNo.ViewModels
{
    public class CommandSimple : ICommand
    {
        private readonly Action _command;

        public CommandSimple(Action action)
        {
            _command = action;
        }

        public void Execute(object parameter)
        {
            _command?.Invoke();
        }

        public bool CanExecute(object parameter)
        {
            return _command != null;
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }
    }
}
