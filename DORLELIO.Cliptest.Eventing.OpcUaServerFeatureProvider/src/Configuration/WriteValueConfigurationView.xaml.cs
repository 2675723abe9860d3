/*
 * Code-behind for a WPF user control that loads its XAML layout and, when given a write-value view
 * model, binds to it.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.OpcUaServerFeatureProvider.Configuration;

public partial class WriteValueConfigurationView : UserControl
{
    public WriteValueConfigurationView() => InitializeComponent();

    public WriteValueConfigurationView(WriteValueConfigurationViewModel viewModel) : this()
    {
        this.DataContext = viewModel;
    }
}
