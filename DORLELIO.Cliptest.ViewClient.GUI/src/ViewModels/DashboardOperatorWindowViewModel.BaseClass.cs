namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels;
public partial class DashboardOperatorWindowViewModel : Operators.OperatorWindowViewModelBase
{
}
