/*
 * Holds the message text and workplace edited for a show-message feature and converts them to and
 * from ShowMessageConfiguration. Update fills the properties from a stored configuration and Save
 * builds a new configuration from the current values.
 */
using DORLELIO.Cliptest.Base.DataTypes.Configuration;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.Configuration;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
    public class ShowMessageConfigurationViewModel : ConfigurationViewModelBase
    {
        private string message;
        private string workplace;

        public string Message
        {
            get
            {
                return message;
            }
            set
            {
                // Strings compare by content, so setting the same text again raises no property
                // change.
                if (value == message)
                    return;
                message = value;
                RaisePropertyChanged(nameof(Message));
            }
        }
        public string Workplace
        {
            get
            {
                return workplace;
            }
            set
            {
                if (value == workplace)
                    return;
                workplace = value;
                RaisePropertyChanged(nameof(Workplace));
            }
        }

        public ShowMessageConfigurationViewModel()
        {
        }

        /// <summary>
        /// Each call returns a new object built from the current property values.
        /// </summary>
        public ShowMessageConfiguration Save()
        {
            return new ShowMessageConfiguration()
            {
                Message = Message,
                Workplace = Workplace
            };
        }

        public void Update(ShowMessageConfiguration configuration)
        {
            // On null the properties keep whatever they held before and a warning is logged.
            if (configuration == null)
            {
                Logger.Log(LogLevels.Warn, "Can't load FeatureProvider without saved configuration. Property values might be wrong.");
                return;
            }
            // Going through the setters means only values that differ from the current ones raise
            // a change.
            Message = configuration.Message;
            Workplace = configuration.Workplace;
        }
    }
}
