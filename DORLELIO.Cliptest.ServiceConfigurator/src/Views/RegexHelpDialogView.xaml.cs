namespace DORLELIO.Cliptest.Service.GUI.Views
{
    using System.Windows;
    using System.Windows.Controls;
    using DORLELIO.Cliptest.Base.GUI.ViewModels;

    public partial class RegexHelpDialogView: UserControl
    {
    }
}
