/*
 * WPF user control that loads its XAML markup and can optionally bind a provider configuration
 * view model.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.PrivaVia.Configuration;

/// <summary>
/// Zeigt die <see cref="ProviderConfigurationViewModel"/> an.
/// </summary>
public partial class ProviderConfigurationView : UserControl
{
    #region Constructor

    public ProviderConfigurationView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Chains to this() so the markup is loaded before the view model becomes the DataContext.
    /// </summary>
    public ProviderConfigurationView(ProviderConfigurationViewModel viewModel) : this()
    {
        DataContext = viewModel;
    }

    #endregion
}
