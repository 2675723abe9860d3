/*
 * Base view model for dialog content that adds a nullable DialogResult to the validation base. It
 * raises PropertyChanged only when the result actually changes.
 */
using Telerik.Windows.Controls;

namespace DORLELIO.PrintProcessor.Configurator.ViewModels
{
    public abstract class PopupViewModelBase : ValidationViewModelBase
    {
        /// <summary>
        /// Starts as null.
        /// </summary>
        private bool? _dialogResult = new bool?();

        protected PopupViewModelBase()
        {
        }

        public bool? DialogResult
        {
            get
            {
                return this._dialogResult;
            }
            set
            {
                bool? nullable = value;
                bool? dialogResult = this._dialogResult;
                // Checks both the value and HasValue, so null and false count as different. An
                // equal assignment returns without raising PropertyChanged.
                if ((nullable.GetValueOrDefault() == dialogResult.GetValueOrDefault() ? (nullable.HasValue == dialogResult.HasValue ? 1 : 0) : 0) != 0)
                    return;
                this._dialogResult = value;
                this.RaisePropertyChanged(nameof(DialogResult));
            }
        }
    }
}
