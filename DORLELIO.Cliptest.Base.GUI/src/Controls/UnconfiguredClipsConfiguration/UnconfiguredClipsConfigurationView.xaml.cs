/*
 * Code-behind for a user control whose constructor only loads its XAML layout through
 * InitializeComponent, with no logic of its own.
 */
using System.Windows.Controls;


namespace DORLELIO.Cliptest.Base.GUI.Controls.UnconfiguredClipsConfiguration
{
    /// <summary>
    /// Interaction logic for UnconfiguredClipsConfigurationView.xaml
    /// </summary>
    public partial class UnconfiguredClipsConfigurationView : UserControl
    {
        public UnconfiguredClipsConfigurationView()
        {
            InitializeComponent();
        }
    }
}
