/*
 * WPF control code-behind for text-to-speech settings that loads its XAML layout and can take a
 * view model as its data context.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.AudioPlayerFeatureProvider.Configuration
{
    public partial class TextToSpeechConfigurationView : UserControl
    {
        public TextToSpeechConfigurationView()
        {
            InitializeComponent();
        }

        public TextToSpeechConfigurationView(TextToSpeechConfigurationViewModel viewModel)
            : this()
        {
            DataContext = viewModel;
        }
    }
}
