/*
 * Code-behind for a WPF user control that only loads the layout declared in its XAML and holds no
 * logic of its own.
 */
namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
    using DORLELIO.Cliptest.Eventing;
    using System.Windows.Controls;

    /// <summary>
    /// Interaktionslogik für ChangeClipStatusConfigurationView.xaml
    /// </summary>
    public partial class ChangeClipStatusConfigurationView : UserControl
    {
        public ChangeClipStatusConfigurationView()
        {
            // Builds the controls declared in the matching XAML file; without this call the
            // control shows nothing.
            InitializeComponent();
        }
    }
}
