/*
 * Holds the text-to-speech settings edited in the UI. Update copies a configuration's text and
 * voice into bindable properties and fills the voice list from the installed system voices. Save
 * builds a new configuration from the current values. The test command speaks the text with the
 * selected voice on a background task. Setters raise change notifications only when the value
 * changes, and failures while listing voices or starting speech are logged as warnings instead of
 * being thrown.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Speech.Synthesis;
using System.Threading.Tasks;
using System.Windows.Input;

namespace DORLELIO.Cliptest.Eventing.AudioPlayerFeatureProvider.Configuration
{
    public class TextToSpeechConfigurationViewModel : ConfigurationViewModelBase
    {
        #region Fields

        List<string> _availableVoices;
        private string _selectedVoice;
        private string _text;

        #endregion

        #region Properties

        public List<string> AvailableVoices
        {
            get => _availableVoices;
            set
            {
                // This compares references, so assigning the same list instance raises no
                // notification even if its contents changed.
                if (value == _availableVoices)
                    return;
                _availableVoices = value;
                RaisePropertyChanged(nameof(AvailableVoices));
            }
        }

        public string SelectedVoice
        {
            get => _selectedVoice;
            set
            {
                if (value == _selectedVoice)
                    return;
                _selectedVoice = value;
                RaisePropertyChanged(nameof(SelectedVoice));
            }

        }

        public string Text
        {
            get => _text;
            set
            {
                if (value == _text)
                    return;
                _text = value;
                RaisePropertyChanged(nameof(Text));
            }
        }

        public ICommand TestVoiceCommand { get; private set; }

        private async void TestVoiceCommand_ExecuteHandler(object parameter)
        {
            await Task.Run(() =>
            {
                try
                {
                    // A new synthesizer is created for each test, and SpeakAsync returns before
                    // speech ends, so the task finishes while audio may still be playing.
                    var synthesizer = new SpeechSynthesizer();
                    // SelectVoice throws when the name is null or is not an installed voice; the
                    // catch below logs it and nothing is spoken.
                    synthesizer.SelectVoice(SelectedVoice);
                    synthesizer.SetOutputToDefaultAudioDevice();
                    synthesizer.SpeakAsync(Text);
                }
                catch (Exception e)
                {
                    Logger.Log(LogLevels.Warn, e);
                }
            });
        }

        /// <summary>
        /// The command is always enabled, even with no voice selected; failures show up only in the
        /// log.
        /// </summary>
        private bool TestVoiceCommand_CanExecuteHandler(object parameter)
        {
            return true;
        }

        #endregion

        public TextToSpeechConfigurationViewModel()
        {
            TestVoiceCommand = new RelayCommand(TestVoiceCommand_ExecuteHandler, TestVoiceCommand_CanExecuteHandler);
        }

        public TextToSpeechConfigurationViewModel(TextToSpeechConfiguration configuration) : this()
        {
            Update(configuration);
        }

        public TextToSpeechConfiguration Save()
        {
            return new TextToSpeechConfiguration()
            {
                Text = Text,
                Voice = SelectedVoice
            };
        }

        public void Update(TextToSpeechConfiguration configuration)
        {
            if (configuration == null)
            {
                Logger.Log(LogLevels.Warn, "Could not update TextToSpeechConfigurationViewModel. configuration is null");
                return;
            }
            try
            {
                // Installed voices are queried only while the list is null or empty, so later
                // updates reuse the first list.
                if (AvailableVoices == null || !AvailableVoices.Any())
                {
                    AvailableVoices = new SpeechSynthesizer().GetInstalledVoices().Select(v => v.VoiceInfo.Name).ToList();
                }
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Warn, e);
            }
            // Text and voice are applied even if listing the voices failed above.
            Text = configuration.Text;
            SelectedVoice = configuration.Voice;
        }
    }
}
