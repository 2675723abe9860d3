/*
 * Page view model that holds a monitor number with change notification and a close action that
 * asks the base page view model to close the page.
 */
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using System.Windows.Input;


namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class MonitorIdentificationViewModel : PageViewModelBase
    {
        #region MonitorNumber

        private int _monitorNumber;
        public int MonitorNumber
        {
            get { return this._monitorNumber; }
            set
            {
                // Notification is raised only when the value differs, so assigning the same number
                // twice fires a single event.
                if (value != this._monitorNumber)
                {
                    this._monitorNumber = value;
        
                    // The string must match the property name exactly, or bindings to
                    // MonitorNumber will not refresh.
                    this.RaisePropertyChanged("MonitorNumber");

                }
            }
        }

        #endregion

        #region CloseCommand

        public ICommand CloseCommand { get; private set; }

        private void CancelCommandAction(object param)
        {
            base.RaiseRequestClose();
        }
        private bool CanCancelCommandAction(object param)
        {
            // The cancel action is therefore never disabled.
            return true;
        }
        #endregion

    }
}
