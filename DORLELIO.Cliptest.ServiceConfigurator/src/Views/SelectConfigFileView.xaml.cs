/*
 * Puts keyboard focus on the password box once the control has loaded, so typing starts there.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Service.GUI.Views
{
    public partial class SelectConfigFileView : UserControl
    {
        private void _SelectConfigFileViewLoaded(object sender, RoutedEventArgs e)
        {
            // Focus returns false while the element is not yet visible or focusable.
            pwbPassword.Focus();
        }
    }
}
