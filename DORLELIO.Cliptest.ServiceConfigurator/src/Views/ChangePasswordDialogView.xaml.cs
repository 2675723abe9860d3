namespace DORLELIO.Cliptest.Service.GUI.Views
{
    using System.Windows;
    using System.Windows.Controls;

    public partial class ChangePasswordDialogView: UserControl
    {

    }
}
