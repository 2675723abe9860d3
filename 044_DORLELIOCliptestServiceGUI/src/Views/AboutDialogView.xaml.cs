namespace DORLELIO.Cliptest.Service.GUI.Views;

using System.Windows;
using System.Windows.Controls;
using DORLELIO.Cliptest.Base.GUI.ViewModel;

public partial class AboutDialogView: UserControl
{
}
