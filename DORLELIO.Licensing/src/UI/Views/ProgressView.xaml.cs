namespace DORLELIO.Licensing.UI.Views;

public partial class ProgressView : System.Windows.Controls.UserControl
{
}
