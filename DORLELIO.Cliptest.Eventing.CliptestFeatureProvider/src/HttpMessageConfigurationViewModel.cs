/*
 * Holds one editable, change-notifying Message string for a bound view and converts between it and
 * an HttpMessageConfiguration. The configuration constructor copies Message in through Update, and
 * Save builds a new configuration that carries only Message.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class HttpMessageConfigurationViewModel : ConfigurationViewModelBase
    {
        private string _message;
        public string Message
        {
            get => _message;
            set
            {
                // An equal value returns early, so no PropertyChanged is raised for unchanged
                // input.
                if (value == _message) return;
                _message = value;
                RaisePropertyChanged(nameof(Message));
            }
        }

        public HttpMessageConfigurationViewModel()
        {

        }

        public HttpMessageConfigurationViewModel(HttpMessageConfiguration configuration) : this()
        {
            Update(configuration);
        }

        public HttpMessageConfiguration Save()
        {
            return new HttpMessageConfiguration
            {
                Message = Message
            };
        }

        public void Update(HttpMessageConfiguration configuration)
        {
            // A null configuration is logged to the console and ignored, so Message keeps its
            // current value.
            if (configuration == null)
            {
                Logger.Log(LogLevels.Error, "Could not update HttpMessageConfigurationViewModel. configuration is null", LogDestination.Console);
                return;
            }

            Message = configuration.Message;
        }
    }
}
