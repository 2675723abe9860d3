// Written for the build: the base of 010's view models (missing from the first commit), from its callers.
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.Base.GUI.ViewModels
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public static bool IsInDesignMode => LicenseManager.UsageMode == LicenseUsageMode.Designtime;

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        public void RaisePropertyChanged([CallerMemberName] string propertyName = null) => OnPropertyChanged(propertyName);

        /// <summary>The older form: the property as an expression, e.g. RaisePropertyChanged(() => this.IsValid).</summary>
        public void RaisePropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> property) => OnPropertyChanged(((System.Linq.Expressions.MemberExpression)property.Body).Member.Name);
    }
}
