// Stand-in for Telerik UI for WPF (compile-only): ViewModelBase and DelegateCommand of Telerik.Windows.Controls.
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Telerik.Windows.Controls
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) => OnPropertyChanged(propertyName);
    }

    public class DelegateCommand : ICommand
    {
        private readonly Action<object> _execute;

        public DelegateCommand(Action<object> execute) => _execute = execute;

        public event EventHandler CanExecuteChanged;

        /// <summary>
        /// This always returns true; Telerik's DelegateCommand can also take a canExecute
        /// predicate.
        /// </summary>
        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => _execute(parameter);
    }
}
