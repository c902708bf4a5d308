/*
 * Adapts a pair of delegates to ICommand: Execute passes the parameter straight to the stored
 * action, CanExecute asks the optional predicate and reports true when none was given, and
 * RaiseCanExecuteChanged tells listeners to query CanExecute again.
 */
using System;
using System.Windows.Input;

namespace Torvalio.Tools.GameUtils.bindings
{
    public class Delegate : ICommand
    {
        private readonly Predicate<object> _canExecute;
        private readonly Action<object> _execute;

        public event EventHandler CanExecuteChanged;

        public Delegate(Action<object> execute)
            : this(execute, null)
        {
        }

        public Delegate(Action<object> execute, Predicate<object> canExecute)
        {
            _execute = execute;
            _canExecute = canExecute;
        }

        public bool CanExecute(object parameter)
        {
            if (_canExecute == null)
            {
                return true;
            }

            return _canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        public void RaiseCanExecuteChanged()
        {
            // With no subscribers the event is null and nothing is raised.
            if (CanExecuteChanged != null)
            {
                CanExecuteChanged(this, EventArgs.Empty);
            }
        }
    }
}
