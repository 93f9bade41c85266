/*
 * Adapts a delegate to ICommand so a view can bind to a view-model method; Execute passes the
 * binding's parameter straight to the delegate, and availability comes from an optional predicate.
 */
using System;
using System.Windows.Input;

namespace CyveNo.ViewModels
{
    public class CommandBase : ICommand
    {
        private readonly Action<object> _command;
        private readonly Func<object, bool> _canExecute;

        public CommandBase(Action<object> command, Func<object, bool> canExecute = null)
        {
            if (command == null)
            {
                throw new ArgumentNullException("command");
            }

            _canExecute = canExecute;
            _command = command;
        }

        public void Execute(object parameter)
        {
            _command(parameter);
        }

        public bool CanExecute(object parameter)
        {
            // Without a predicate the command is always enabled.
            if (_canExecute == null)
            {
                return true;
            }

            return _canExecute(parameter);
        }

        public event EventHandler CanExecuteChanged
        {
            add
            {
                // Handlers join WPF's CommandManager requery, so CanExecute is re-checked whenever
                // WPF suggests it rather than by an explicit raise.
                CommandManager.RequerySuggested += value;
            }

            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }
    }
}
