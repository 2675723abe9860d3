/*
 * Base for dialog view models: stores the dialog outcome in Result and can schedule its own close
 * request. ViewName is filled with the window title or an empty string.
 */
using DORLELIO.Cliptest.Base.GUI.Enums;

using System;
using System.Threading.Tasks;
using System.Windows;

namespace DORLELIO.Cliptest.Base.GUI.ViewModels
{
    /// <summary>
    /// Base viewmodel for dialogs
    /// </summary>
    public abstract class DialogViewModelBase : PageViewModelBase
    {
        /// <summary>
        /// Gets/sets the ActionMethod that will interact with the dialog viewmodel
        /// </summary>
        public Action<DialogViewModelBase> ContinueAction;

        private DialogResult _result;
        public DialogResult Result
        {
            get
            {
                return _result;
            }
            set
            {
                if (value == _result)
                    return;

                _result = value;
                RaisePropertyChanged("Result");
            }
        }

        #region CTOR

        public DialogViewModelBase()
        {
            ViewName = String.Empty;
        }

        public DialogViewModelBase(string windowTitle)
        {
            ViewName = windowTitle;
        }
        #endregion CTOR

        /// <summary>
        /// Fire-and-forget: the delay runs on a pool task and RaiseRequestClose is marshalled to
        /// the UI dispatcher, because close handlers touch the window. Zero closes almost at once.
        /// A negative value such as -1 becomes -1000 ms, and Task.Delay then throws inside the
        /// unobserved task, so no close happens.
        /// </summary>
        public void AutoCloseAfterSeconds(int seconds)
        {
            Task.Factory.StartNew(async () =>
            {
                await Task.Delay(TimeSpan.FromSeconds(seconds));
                Application.Current.Dispatcher.Invoke(RaiseRequestClose);
            });
        }
    }
}
