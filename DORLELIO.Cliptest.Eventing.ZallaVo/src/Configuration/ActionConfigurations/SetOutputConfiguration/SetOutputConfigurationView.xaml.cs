/*
 * Code-behind of the output-action settings view. The second constructor loads the XAML first and
 * then binds the view to the given view model.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.ZallaVo.Configuration.ActionConfigurations.SetOutputConfiguration;

public partial class SetOutputConfigurationView : UserControl
{
    public SetOutputConfigurationView() => InitializeComponent();

    public SetOutputConfigurationView(SetOutputConfigurationViewModel viewModel) : this() => DataContext = viewModel;
}
