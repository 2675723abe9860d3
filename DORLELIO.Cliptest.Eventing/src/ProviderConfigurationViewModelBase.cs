/*
 * Base for provider configuration view models, which must export their state as a SettingsBase
 * through Save and load it back from one through Update.
 */
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing;

public abstract class ProviderConfigurationViewModelBase : ConfigurationViewModelBase
{
    public abstract SettingsBase Save();
    public abstract void Update(SettingsBase settings);
}
