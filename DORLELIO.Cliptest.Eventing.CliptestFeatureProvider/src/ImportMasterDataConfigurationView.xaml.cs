/*
 * WPF user control for the import-master-data configuration; its markup loads first, then the view
 * model supplied by the caller becomes its binding source.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public partial class ImportMasterDataConfigurationView : UserControl
    {
        public ImportMasterDataConfigurationView()
        {
            // Without a view model the DataContext stays unset here, so it is inherited from the
            // parent element.
            InitializeComponent();
        }

        public ImportMasterDataConfigurationView(ImportMasterDataConfigurationViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }
    }
}
