/*
 * Abstract base for popup view models with a nullable DialogResult, which starts as null, and a
 * ClosePopupRequested event that subclasses fire through OnClosePopupRequest.
 */
using System;

namespace DORLELIO.Cliptest.Base.GUI.ViewModels
{
    public abstract class PopupViewModelBase : ConfigurationViewModelBase
    {
        private bool? _dialogResult;
        public bool? DialogResult
        {
            get { return _dialogResult; }
            set
            {
                if (value == _dialogResult)
                    return;

                _dialogResult = value;
                RaisePropertyChanged(nameof(DialogResult));
            }
        }

        public event EventHandler ClosePopupRequested;
        protected void OnClosePopupRequest()
        {
            // With no subscribers the null-conditional call does nothing.
            ClosePopupRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
