using System.Windows.Controls;

namespace DORLELIO.Cliptest.MasterData.GUI.Views
{
    /// <summary>
    ///     Interaction logic for EndpointsDialogView.xaml
    /// </summary>
    public partial class EndpointsDialogView : UserControl
    {
    }
}
