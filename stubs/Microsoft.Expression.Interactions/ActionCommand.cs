// Stand-in for Microsoft.Expression.Interactions (the Blend SDK's interactions assembly), which
// NuGet does not serve here: its ActionCommand, an ICommand that runs a delegate.
using System;
using System.Windows.Input;

namespace Microsoft.Expression.Interactivity.Core
{
    public sealed class ActionCommand : ICommand
    {
        private readonly Action _action;
        private readonly Action<object> _objectAction;

        public ActionCommand(Action action)
        {
            _action = action;
        }

        public ActionCommand(Action<object> objectAction)
        {
            _objectAction = objectAction;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            if (_objectAction != null)
                _objectAction(parameter);
            else if (_action != null)
                _action();
        }
    }
}
