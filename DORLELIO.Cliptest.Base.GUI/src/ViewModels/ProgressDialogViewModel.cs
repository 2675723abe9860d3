/*
 * View model for a progress dialog showing a title and message; both raise PropertyChanged on
 * change, so they can be updated while it is shown. It defines no commands, so it closes only when
 * code calls RaiseRequestClose, for example through the inherited AutoCloseAfterSeconds.
 */
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;


namespace DORLELIO.Cliptest.Base.GUI.ViewModels
{
    public class ProgressDialogViewModel : DialogViewModelBase
    {
        string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                if (value == _title)
                    return;

                _title = value;
                RaisePropertyChanged("Title");
            }
        }

        string _message;
        public string Message
        {
            get { return _message; }
            set
            {
                if (value == _message)
                    return;

                _message = value;
                RaisePropertyChanged("Message");
            }
        }

        public ProgressDialogViewModel()
            : base()
        {}
        /// <summary>
        /// Chains to the parameterless constructor, which leaves ViewName empty through the base.
        /// </summary>
        public ProgressDialogViewModel(string title, string message)
            : this()
        {
            Title = title;
            Message = message;
        }
    }
}
