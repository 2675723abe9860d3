using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.TimingFeatureProvider.Configuration;

public class ProviderConfigurationViewModel : ProviderConfigurationViewModelBase
{
    #region ctor

    public ProviderConfigurationViewModel()
    {
    }

    public ProviderConfigurationViewModel(SettingsBase settings)
    {
        Update(settings);
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Saves the current settings.
    /// </summary>
    /// <returns>Returns the settings.</returns>
    public override SettingsBase Save()
    {
        // Always returns a new ProviderConfiguration with empty lists, because this view model
        // holds no values of its own.
        var settings = new ProviderConfiguration();
        return settings;
    }

    /// <summary>
    /// Updates the UI.
    /// </summary>
    /// <param name="settings">The settings to update the UI.</param>
    public override void Update(SettingsBase settings)
    {
        // Only the type is checked. A mismatch or null is logged, and nothing else happens.
        if (settings is not ProviderConfiguration configuration)
        {
            Logger.Log(Base.DataTypes.Enums.LogLevels.Error, "Could not update ProviderConfigurationViewModel. configuration is null");
            return;
        }
    }

    #endregion
}
