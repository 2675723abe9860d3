/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content, with no
 * logic or event wiring of its own.
 */
using System.Windows.Controls;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    /// <summary>
    /// Interaction logic for AnimationConfigurationView.xaml
    /// </summary>
    public partial class AnimationConfigurationView : UserControl
    {
        public AnimationConfigurationView()
        {
            InitializeComponent();
        }
    }
}
