/*
 * View model between the editor and HandleScanConfiguration that copies only Workplace in both
 * directions: Update reads it in, and Save builds a new configuration from it.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class HandleScanConfigurationViewModel : ConfigurationViewModelBase
    {
        private string _workplace;

        public string Workplace
        {
            get => _workplace;
            set
            {
                // Setting an unchanged value raises no change notification.
                if (value == _workplace)
                    return;
                _workplace = value;
                RaisePropertyChanged(nameof(Workplace));
            }
        }

        public HandleScanConfigurationViewModel()
        {
        }

        public HandleScanConfigurationViewModel(HandleScanConfiguration configuration) : this()
        {
            Update(configuration);
        }

        /// <summary>
        /// Id and Name are left unset here; the caller must fill them in.
        /// </summary>
        public HandleScanConfiguration Save()
        {
            var configuration = new HandleScanConfiguration
            {
                Workplace = Workplace
            };
            return configuration;
        }

        public void Update(HandleScanConfiguration configuration)
        {
            // A null configuration is logged and leaves the current Workplace as it is.
            if (configuration == null)
            {
                Cliptest.Base.Misc.Logger.Log(LogLevels.Fatal, "Could not update HandleScanConfigurationViewModel. configuration is null");
                return;
            }

            Workplace = configuration.Workplace;
        }
    }
}
