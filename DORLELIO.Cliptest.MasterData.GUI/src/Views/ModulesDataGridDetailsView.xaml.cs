using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.MasterData.GUI.Views
{
    /// <summary>
    /// Interaction logic for ModulesDataGridDetailsView.xaml
    /// </summary>
    public partial class ModulesDataGridDetailsView : UserControl
    {
        /// <summary>
        /// Loads the markup; this view has no code of its own.
        /// </summary>
        public ModulesDataGridDetailsView()
        {
            InitializeComponent();
        }
    }
}
