namespace DORLELIO.Cliptest.Service.Backend.Demo.SettingsControl
{
    /// <summary>
    /// Settings view of the demo backend; its DataContext is the <see cref="SettingsViewModel"/>.
    /// </summary>
    public partial class SettingsView : System.Windows.Controls.UserControl
    {
        public SettingsView()
        {
            InitializeComponent();
        }
    }
}
