/*
 * Wraps an execute delegate and an optional can-execute predicate as a WPF ICommand, so that
 * buttons and other command sources can bind to plain methods.
 */
using System;
using System.Windows.Input;
using System.Runtime.CompilerServices;

namespace DORLELIO.Licensing.MVVM
{
    public class RelayCommand : ICommand
    {
        #region Constructors

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RelayCommand(Action<object> ExecuteHandler, Func<object, bool> CanExecuteHandler)
        {
            _executeHandler = ExecuteHandler;
            _canExecuteHandler = CanExecuteHandler;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public RelayCommand(Action<object> ExecuteHandler)
            : this(ExecuteHandler, null)
        { }

        #endregion

        #region Data

        private Func<object, bool> _canExecuteHandler;
        private Action<object> _executeHandler;

        #endregion

        #region Public Events

        /// <summary>
        /// Forwards subscriptions to CommandManager.RequerySuggested, so WPF decides when command
        /// sources re-query CanExecute; this class cannot raise the event itself.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            add { CommandManager.RequerySuggested += value; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            remove { CommandManager.RequerySuggested -= value; }
        }

        #endregion

        #region Public Mathods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public bool CanExecute(object parameter)
        {
            // With no predicate, the command is always enabled.
            return (_canExecuteHandler == null ? true : _canExecuteHandler(parameter));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Execute(object parameter)
        {
            // Does not check CanExecute first; a null execute handler throws
            // NullReferenceException here.
            _executeHandler(parameter);
        }

        #endregion
    }
}
