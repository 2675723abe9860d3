/*
 * Holds the workplace setting for a stop-test configuration and converts it to and from
 * StopTestConfiguration objects: Update copies a configuration in, and Save builds a new one from
 * the current value.
 */
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
    public class StopTestConfigurationViewModel : ConfigurationViewModelBase
    {
        private string _workplace;
        public string Workplace
        {
            get
            {
                return _workplace;
            }
            set
            {
                // String comparison here is by value, so setting the same text again raises no
                // notification.
                if (value != this._workplace)
                {
                    this._workplace = value;
                    this.RaisePropertyChanged("Workplace");
                }
            }
        }

        public StopTestConfigurationViewModel()
        {
        }

        public StopTestConfiguration Save()
        {
            return new StopTestConfiguration
            {
                Workplace = this.Workplace
            };
        }

        public void Update(StopTestConfiguration configuration)
        {
            // On null, only a debug message is logged and Workplace keeps its value.
            if (configuration != null)
            {
                this.Workplace = configuration.Workplace;
            }
            else
            {
                Logger.Log(LogLevels.Debug, "Update with null update data", LogDestination.Service);
            }
        }
    }
}
