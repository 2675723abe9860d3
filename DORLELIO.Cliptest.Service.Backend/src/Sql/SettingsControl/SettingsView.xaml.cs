namespace DORLELIO.Cliptest.Service.Backend.Sql.SettingsControl
{
    /// <summary>
    /// Settings view of the SQL backend; its DataContext is the <see cref="SettingsViewModel"/>.
    /// </summary>
    public partial class SettingsView : System.Windows.Controls.UserControl
    {
        public SettingsView()
        {
            InitializeComponent();
        }
    }
}
