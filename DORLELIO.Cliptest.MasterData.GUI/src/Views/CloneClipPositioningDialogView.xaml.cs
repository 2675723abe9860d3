/*
 * Builds the dialog from XAML and translates it, then turns a button click into a Result on its
 * DialogViewModelBase before asking that view model to close.
 */
using System.Windows;
using System.Windows.Controls;

using DORLELIO.Cliptest.Base.GUI;
using DORLELIO.Library.WPF.Localization;

namespace DORLELIO.Cliptest.MasterData.GUI.Views;
#pragma warning disable CS1591
public partial class CloneClipPositioningDialogView
{
    public CloneClipPositioningDialogView()
    {
        this.InitializeComponent();
        TranslationManager.UpdateLanguages<FrameworkElement>(TranslationSource.Instance, this);
        TranslationManager.UpdateLanguages<Button>(TranslationSource.Instance, this);
    }

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        // The DataContext must be a DialogViewModelBase, or this cast throws.
        var viewModel = (Base.GUI.ViewModels.DialogViewModelBase)DataContext;
        // Any sender other than PART_AffirmativeButton counts as Negative. Result is set before
        // RaiseRequestClose, so the value is already in place when closing is requested.
        viewModel.Result = sender == PART_AffirmativeButton ? Base.GUI.Enums.DialogResult.Affirmative : Base.GUI.Enums.DialogResult.Negative;
        viewModel.RaiseRequestClose();
    }
}
