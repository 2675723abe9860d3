namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaktionslogik für HideMessageConfigurationView.xaml
    /// </summary>
    public partial class HideMessageConfigurationView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HideMessageConfigurationView"/> class.
        /// </summary>
        public HideMessageConfigurationView()
        {
            // Builds the controls declared in HideMessageConfigurationView.xaml; they are
            // unavailable before this call.
            InitializeComponent();
        }
    }
}
