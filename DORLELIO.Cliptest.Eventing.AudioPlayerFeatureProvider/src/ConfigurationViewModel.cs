/*
 * A settings view model for the audio player provider as a whole. Its Save always returns an empty
 * ProviderConfiguration, and Update reads nothing from its input.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Library.Settings;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.AudioPlayerFeatureProvider.Configuration
{
	public class ConfigurationViewModel : ProviderConfigurationViewModelBase
	{
		public UserControl View { get; set; }
		public ConfigurationViewModel() { }
		public ConfigurationViewModel(SettingsBase configuration) : this() { Update(configuration); }
		public override SettingsBase Save()
		{
			return new ProviderConfiguration();
		}
		public sealed override void Update(SettingsBase settings)
		{
			// This branch logs for any input that is not a ProviderConfiguration, null included; a
			// matching input changes nothing.
			if (!(settings is ProviderConfiguration))
				Logger.Log(LogLevels.Error, $"Could not update ConfigurationViewModel. settings is null", LogDestination.All);
		}
	}
}
