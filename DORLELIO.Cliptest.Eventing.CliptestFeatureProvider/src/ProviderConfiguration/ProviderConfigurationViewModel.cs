/*
 * View model for the provider configuration: Save returns a new, empty ProviderConfiguration, and
 * Update only logs an error when given something other than a ProviderConfiguration.
 */
using System;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.ProviderConfiguration {
  public class ProviderConfigurationViewModel : ProviderConfigurationViewModelBase {
    public ProviderConfigurationViewModel() : base() {
    }

    public ProviderConfigurationViewModel(ProviderConfiguration configuration) : this() {
      this.Update(configuration);
    }

    public override SettingsBase Save() {
      return new ProviderConfiguration();
    }

    public override sealed void Update(SettingsBase settings) {
      // The is test is false for null and for any other SettingsBase subtype, so both reach the
      // log call, while a matching argument is not read.
      if ((!(settings is ProviderConfiguration)))
        Logger.Log(LogLevels.Error, "Could not update ProviderConfigurationViewModel. configuration is null", LogDestination.File | LogDestination.Debugger | LogDestination.Console);
    }
  }
}
