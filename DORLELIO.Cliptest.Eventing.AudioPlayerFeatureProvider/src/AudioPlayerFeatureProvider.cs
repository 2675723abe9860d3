/*
 * Builds an audio provider whose actions either play a WAV file or speak a text through the
 * default audio device. The MEF-exported factory creates one provider per instance id and name.
 * The constructor loads a ProviderConfiguration, and each of its two lists is turned into one
 * action type. Each action keeps its own configuration object, builds its editor view on first
 * request, and on SaveSettings writes that configuration back into the shared
 * ProviderConfiguration, replacing any entry with the same Id.
 */
using System.ComponentModel.Composition;
using System.Linq;
using System.Media;
using System.Speech.Synthesis;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.AudioPlayerFeatureProvider.Configuration;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.AudioPlayerFeatureProvider
{
    /// <summary>
    /// Plays a WAV file or speaks a text (Windows audio APIs).
    /// </summary>
    public class AudioPlayerFeatureProvider : FeatureProviderBase
    {
        /// <summary>
        /// The provider and the factory both read these statics, so the factory can describe the
        /// provider without creating an instance.
        /// </summary>
        public static string FeatureProviderName = "Audio Player";
        public static string FeatureProviderDescription = "Plays sound files and speaks texts";
        public static Guid FeatureProviderGuid => FeatureProviderIdentifiers.AudioPlayer;

        public sealed override Guid Id => FeatureProviderGuid;
        public sealed override string Name => FeatureProviderName;
        public sealed override string Description => FeatureProviderDescription;

        private object _configurationControl;

        /// <summary>
        /// The view is built once and cached. It casts the view model that the constructor assigns,
        /// so it relies on construction having finished.
        /// </summary>
        public override object ConfigurationControl => _configurationControl ??= new ConfigurationView((ConfigurationViewModel)ConfigurationViewModel);

        public AudioPlayerFeatureProvider(Guid instanceId, string instanceName) : base(instanceId, instanceName)
        {
            // The configuration is loaded once and handed to the view model and to
            // InitCapabilities before it is stored, so all three work on the same object.
            var configuration = LoadConfiguration();
            ConfigurationViewModel = new ConfigurationViewModel(configuration);
            InitCapabilities(configuration);
            Configuration = configuration;
        }

        protected override void InitCapabilities(SettingsBase settings)
        {
            // Any other settings type leaves the current capabilities untouched.
            if (settings is not ProviderConfiguration configuration)
                return;
            // Clearing first makes a repeated call rebuild the list instead of appending
            // duplicates; play-file actions come before text-to-speech actions.
            Capabilities.Clear();
            Capabilities.AddRange(CreateOrDefaultWithConfig<ActionPlayFile, PlayFileConfiguration>(configuration.PlayFileConfigurations));
            Capabilities.AddRange(CreateOrDefaultWithConfig<ActionTextToSpeech, TextToSpeechConfiguration>(configuration.TextToSpeechConfigurations));
        }

        public override CapabilityBase AddCapability(CapabilityBase source)
        {
            // Creates a new action of the source's concrete type by reflection, matching the
            // constructor order (instance id, instance name, provider name, configuration, id,
            // name); a type without that constructor makes CreateInstance throw. The copy gets a
            // fresh Guid, keeps the source's name and gets the same configuration reference.
            var capability = (CapabilityBase)Activator.CreateInstance(source.GetType(), InstanceId, InstanceName, Name, source.Configuration, Guid.NewGuid(), source.Name);
            Capabilities.Add(capability);
            return capability;
        }

        public override CapabilityBase RemoveCapability(CapabilityBase source)
        {
            // Removing an action that is not in the list does nothing, and the source is returned
            // either way.
            Capabilities.Remove(source);
            return source;
        }

        protected override SettingsBase LoadConfiguration(string path = null)
        {
            // A null or empty path falls back to the provider's own settings path. A read error is
            // logged, and the defaults are returned when no current settings could be read.
            var result = SettingsBase.Read<ProviderConfiguration>(string.IsNullOrEmpty(path) ? this.GetSettingsPath() : path);
            if (result.Exception is not null)
                Logger.Log(LogLevels.Error, result.Exception, LogDestination.File);
            return result.CurrentSettings ?? result.DefaultSettings;
        }

        protected override SettingsBase ImportConfiguration(XElement settings)
        {
            // Unlike LoadConfiguration, an import error is not logged here; the defaults are used
            // when the import yields no current settings.
            var result = SettingsBase.Import<ProviderConfiguration>(settings);
            return result.CurrentSettings ?? result.DefaultSettings;
        }
    }

    public class ActionPlayFile : ActionBase
    {
        private PlayFileConfiguration _configuration;
        private PlayFileConfigurationViewModel _configurationViewModel;
        private object _configurationControl;

        public override SettingsBase Configuration => _configuration;
        public override string CapDefaultName => "Play File";
        public override string Description => "Plays a WAV file";
        public override bool AllowDuplication => true;
        public override EventActionTypes SupportedDataTypes => EventActionTypes.All;
        /// <summary>
        /// The view model is created only together with the view, so it stays null until the editor
        /// is first shown, and SaveSettings then falls back to _configuration.
        /// </summary>
        public override object ConfigurationControl => _configurationControl ??= new PlayFileConfigurationView(_configurationViewModel = new PlayFileConfigurationViewModel(_configuration));

        public ActionPlayFile(Guid instanceId, string instanceName, string providerName, PlayFileConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name) => _configuration = configuration;

        public override ActionResult Execute(FeatureProviderEventArgs args)
        {
            try
            {
                // SoundPlayer.Play plays on another thread and returns before playback ends.
                // Failures raised by the player are logged, and the action still returns its
                // result.
                new SoundPlayer(_configuration.Path).Play();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
            }
            return new ActionResult(Id);
        }

        public override void SaveSettings(SettingsBase configuration)
        {
            if (configuration is not ProviderConfiguration providerConfiguration) return;
            // Saving removes every entry with this Id and appends the new one, so the entry moves
            // to the end; for example, entries A,B saved as B become A,B'. An Id not in the list
            // is simply appended.
            providerConfiguration.PlayFileConfigurations.RemoveAll(c => c.Id == Id);
            var newConfiguration = _configurationViewModel?.Save() ?? _configuration;
            // Stamping Id and Name lets the next save find this entry and lets a reload restore
            // the action under its name.
            newConfiguration.Id = Id;
            newConfiguration.Name = Name;
            providerConfiguration.PlayFileConfigurations.Add(newConfiguration);
            // Later Execute calls use the saved object.
            _configuration = newConfiguration;
        }
    }

    public class ActionTextToSpeech : ActionBase
    {
        private TextToSpeechConfiguration _configuration;
        private TextToSpeechConfigurationViewModel _configurationViewModel;
        private object _configurationControl;

        public override SettingsBase Configuration => _configuration;
        public override string CapDefaultName => "Text To Speech";
        public override string Description => "Speaks a text (empty: the event's text)";
        public override bool AllowDuplication => true;
        public override EventActionTypes SupportedDataTypes => EventActionTypes.All;
        public override object ConfigurationControl => _configurationControl ??= new TextToSpeechConfigurationView(_configurationViewModel = new TextToSpeechConfigurationViewModel(_configuration));

        public ActionTextToSpeech(Guid instanceId, string instanceName, string providerName, TextToSpeechConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name) => _configuration = configuration;

        public override ActionResult Execute(FeatureProviderEventArgs args)
        {
            try
            {
                var synthesizer = new SpeechSynthesizer();
                // An empty voice keeps the synthesizer's default voice; a voice name that is not
                // installed throws, and the catch logs it.
                if (!string.IsNullOrEmpty(_configuration.Voice))
                    synthesizer.SelectVoice(_configuration.Voice);
                synthesizer.SetOutputToDefaultAudioDevice();
                // SpeakAsync returns at once. A configured text wins; when it is empty, the text
                // content of the event data is spoken, so a data element holding "Clip 3 failed"
                // is spoken as that phrase.
                synthesizer.SpeakAsync(string.IsNullOrEmpty(_configuration.Text) ? args?.Data?.Value : _configuration.Text);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.File);
            }
            return new ActionResult(Id);
        }

        public override void SaveSettings(SettingsBase configuration)
        {
            if (configuration is not ProviderConfiguration providerConfiguration) return;
            // The save follows the same replace-by-Id steps as the play-file action, on the
            // text-to-speech list.
            providerConfiguration.TextToSpeechConfigurations.RemoveAll(c => c.Id == Id);
            var newConfiguration = _configurationViewModel?.Save() ?? _configuration;
            newConfiguration.Id = Id;
            newConfiguration.Name = Name;
            providerConfiguration.TextToSpeechConfigurations.Add(newConfiguration);
            _configuration = newConfiguration;
        }
    }

    /// <summary>
    /// The export lets a MEF container that collects IFeatureProviderFactory parts find this
    /// factory.
    /// </summary>
    [Export(typeof(IFeatureProviderFactory))]
    public class AudioPlayerFeatureProviderFactory : IFeatureProviderFactory
    {
        public Guid FeatureProviderId => AudioPlayerFeatureProvider.FeatureProviderGuid;
        public string Name => AudioPlayerFeatureProvider.FeatureProviderName;
        public string Description => AudioPlayerFeatureProvider.FeatureProviderDescription;
        public FeatureProviderBase CreateInstance(Guid instanceId, string instanceName) => new AudioPlayerFeatureProvider(instanceId, instanceName);
    }
}

namespace DORLELIO.Cliptest.Eventing.AudioPlayerFeatureProvider.Configuration
{
    public class ProviderConfiguration : SettingsBase
    {
        /// <summary>
        /// Both lists start empty, so a fresh configuration yields no actions.
        /// </summary>
        [Setting] public List<PlayFileConfiguration> PlayFileConfigurations { get; set; } = new();
        [Setting] public List<TextToSpeechConfiguration> TextToSpeechConfigurations { get; set; } = new();
    }

    /// <summary>
    /// The WAV file the play-file action plays.
    /// </summary>
    public class PlayFileConfiguration : CapabilityConfigurationBase
    {
        [Setting("")] public string Path { get; set; } = "";
    }

    public partial class PlayFileConfigurationView : System.Windows.Controls.UserControl
    {
        public PlayFileConfigurationView() => InitializeComponent();

        /// <summary>
        /// Chaining to the parameterless constructor runs InitializeComponent before DataContext is
        /// set.
        /// </summary>
        public PlayFileConfigurationView(PlayFileConfigurationViewModel viewModel) : this() => DataContext = viewModel;
    }
}
