/*
 * Picks the login dialog's starting keyboard focus: the user name box while it is empty, otherwise
 * the password box, so a known user can type straight away.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaction logic for LoginDialogView.xaml
/// </summary>
public partial class LoginDialogView : UserControl
{
    private void PART_AffirmativeButton_Loaded(object sender, RoutedEventArgs e)
    {
        // A null or empty user name both send focus to the user name box.
        if (string.IsNullOrEmpty(usrBox.Text))
        {
            usrBox.Focus();
        }
        else
        {
            pwdBox.Focus();
        }
    }
}
