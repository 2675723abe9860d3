using System.Windows.Controls;

namespace DORLELIO.Cliptest.Base.GUI.Views;

/// <summary>
/// Interaction logic for ProgressDialogView.xaml
/// </summary>
public partial class ProgressDialogView : UserControl
{
    /// <summary>
    /// Builds the controls declared in the XAML; named elements are null until this runs.
    /// </summary>
    public ProgressDialogView() => InitializeComponent();
}
