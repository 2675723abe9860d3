using System.Windows.Controls;
using System.Windows.Markup;

namespace DORLELIO.Cliptest.Interface.ZALTATEC.PftWorkflow.SettingsControl
{
    /// <summary>
    /// Interaction logic for PftWorkflowSettingsView.xaml
    /// </summary>
    public partial class PftWorkflowSettingsView : UserControl, IComponentConnector
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PftWorkflowSettingsView"/> class.
        /// </summary>
        public PftWorkflowSettingsView()
        {
            // Loads the XAML markup and connects its named elements. It must run before any of
            // those elements are used.
            InitializeComponent();
        }
    }
}
