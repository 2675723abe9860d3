using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    /// <summary>
    /// AboutDialogView.xaml에 대한 상호 작용 논리
    /// </summary>
    public partial class AboutDialogView : UserControl
    {

    }
}
