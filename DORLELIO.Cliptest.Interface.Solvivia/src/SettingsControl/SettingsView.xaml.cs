namespace DORLELIO.Cliptest.Interface.SOLVIVIA.SettingsControl
{
    using System.Windows.Controls;

    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsView"/> class.
        /// </summary>
        public SettingsView()
        {
            // Builds the controls declared in SettingsView.xaml; named elements are null until
            // this runs.
            InitializeComponent();
        }
    }
}
