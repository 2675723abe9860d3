/*
 * ICommand that forwards Execute and CanExecute to delegates given at construction.
 * CanExecuteChanged is tied to CommandManager.RequerySuggested, so WPF re-queries on its own input
 * and focus cues rather than on explicit calls.
 */
using System;
using System.Windows.Input;

namespace DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes
{
    public class RelayCommand : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        private Func<object, bool> _canExecuteHandler;
        private Action<object> _ExecuteHandler;

        public RelayCommand(Action<object> ExecuteHandler, Func<object, bool> CanExecuteHandler)
        {
            _ExecuteHandler = ExecuteHandler;
            _canExecuteHandler = CanExecuteHandler;
        }
        
        public RelayCommand(Action<object> ExecuteHandler) : this(ExecuteHandler, null)
        {
        }
        
        public bool CanExecute(object parameter)
        {
            // A null predicate means the command is always executable.
            return _canExecuteHandler == null || _canExecuteHandler(parameter);
        }

        public void Execute(object parameter)
        {
            _ExecuteHandler(parameter);
        }

        
    }
}
