/*
 * Code-behind for a WPF user control that loads its XAML layout and, when given an item-changed
 * view model, uses it as its binding source.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.OpcUaServerFeatureProvider.Configuration;

public partial class ItemChangedConfigurationView : UserControl
{
    public ItemChangedConfigurationView() => InitializeComponent();

    public ItemChangedConfigurationView(ItemChangedConfigurationViewModel viewModel) : this()
    {
        this.DataContext = viewModel;
    }
}
