/*
 * WPF user control that loads its XAML markup and can optionally bind a send-command configuration
 * view model.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.PrivaVia.Configuration;

/// <summary>
/// Interaktionslogik für SendCommandConfigurationView.xaml
/// </summary>
public partial class SendCommandConfigurationView : UserControl
{
    #region Constructor

    public SendCommandConfigurationView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The parameterless constructor runs first, so InitializeComponent finishes before DataContext
    /// is assigned.
    /// </summary>
    public SendCommandConfigurationView(SendCommandConfigurationViewModel viewModel) : this()
    {
        DataContext = viewModel;
    }

    #endregion
}
