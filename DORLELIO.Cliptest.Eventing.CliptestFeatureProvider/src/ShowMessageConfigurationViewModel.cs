/*
 * Holds the editable message text, workplace and error flag of a show-message action, and copies
 * them to and from a ShowMessageConfiguration. Each setter skips values equal to the current one
 * and otherwise raises a change notification. The configuration constructor fills the fields
 * through Update, and Save builds a fresh configuration from the current values.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    /// <summary>
    /// Editing screen state for a show-message action.
    /// </summary>
    public class ShowMessageConfigurationViewModel : ConfigurationViewModelBase
    {
        private string _message;
        private string _workplace;
        private bool _isErrorMessage;
        public string Message
        {
            get => _message;
            set
            {
                // Strings compare by content here, so assigning an equal text raises no
                // notification.
                if (value == _message)
                {
                    return;
                }

                _message = value;
                // The string must match the property name exactly, or bound views miss the update.
                RaisePropertyChanged("Message");
            }
        }
        public string Workplace
        {
            get => _workplace;
            set
            {
                if (value == _workplace)
                {
                    return;
                }

                _workplace = value;
                RaisePropertyChanged("Workplace");
            }
        }
        public bool IsErrorMessage
        {
            get => _isErrorMessage;
            set
            {
                if (value == _isErrorMessage)
                {
                    return;
                }

                _isErrorMessage = value;
                RaisePropertyChanged("IsErrorMessage");
            }
        }


        public ShowMessageConfigurationViewModel() : base()
        {
        }

        /// <summary>
        /// Chaining to this() runs the base setup before Update writes the fields through the
        /// setters. Each field that differs from its default raises its own notification.
        /// </summary>
        public ShowMessageConfigurationViewModel(ShowMessageConfiguration configuration) : this()
        {
            Update(configuration);
        }

        /// <summary>
        /// Id and Name are not copied; the returned object holds only the message, workplace and
        /// error flag.
        /// </summary>
        public ShowMessageConfiguration Save()
        {
            return new ShowMessageConfiguration()
            {
                Message = this.Message,
                Workplace = this.Workplace,
                IsErrorMessage = this.IsErrorMessage
            };
        }

        /// <summary>
        /// A null configuration is logged and leaves the fields unchanged.
        /// </summary>
        public void Update(ShowMessageConfiguration configuration)
        {
            if (configuration == null)
            {
                Logger.Log(LogLevels.Fatal,
                    "Could not update ShowMessageConfigurationViewModel. configuration is null",
                    LogDestination.Both);
                return;
            }
            // Assigning through the properties rather than the fields means bound views are
            // notified of every value that changed.
            Message = configuration.Message;
            Workplace = configuration.Workplace;
            IsErrorMessage = configuration.IsErrorMessage;
        }
    }
}
