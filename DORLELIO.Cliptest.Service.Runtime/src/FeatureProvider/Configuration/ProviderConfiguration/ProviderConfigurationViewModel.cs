/*
 * View model for ProviderConfiguration settings, where Save returns a fresh ProviderConfiguration
 * with none of its lists assigned.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration.ProviderConfiguration {
    public class ProviderConfigurationViewModel: ProviderConfigurationViewModelBase {
        public ProviderConfigurationViewModel() { }

        public override SettingsBase Save(){
            return new ProviderConfiguration() { 
            };
        }

        public sealed override void Update(SettingsBase settings) {
            
            // The type pattern also fails on null, so a null or foreign settings object is logged
            // as an error and ignored, and the method returns without changing anything.
            if (!(settings is ProviderConfiguration config)) {
                Logger.Log(LogLevels.Error, "Provider: ProviderConfiguration=Settings falscher TypProvider=", LogDestination.Logfile);
                return;
            }

        }
    }
}
