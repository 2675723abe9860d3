// Written for the build (missing from the first commit): hands the typed password to the view model and closes the dialog.
using System.Windows;
using System.Windows.Controls;
using DORLELIO.Cliptest.MasterData.GUI.ViewModels;

namespace DORLELIO.Cliptest.MasterData.GUI.Views;

public partial class LoginDialogView : UserControl
{
    public LoginDialogView() => InitializeComponent();

    private void Button_Click(object sender, RoutedEventArgs e)
    {
        var viewModel = (LoginDialogViewModel)DataContext;
        (viewModel.PasswordInput, viewModel.Result) = (password.Password, Base.GUI.Enums.DialogResult.Affirmative);
        viewModel.RaiseRequestClose();
    }
}
