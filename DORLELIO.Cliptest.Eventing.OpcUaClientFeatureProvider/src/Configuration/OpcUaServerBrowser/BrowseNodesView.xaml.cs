/*
 * Code-behind for a Telerik tree view that fills in nodes lazily: when an item requests load on
 * demand, its node goes to the view model to load children. The view model arrives through the
 * constructor as DataContext.
 */
using Telerik.Windows;
using Telerik.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider.Configuration.OpcUaServerBrowser
{
    public partial class BrowseNodesView
    {
        #region Construction and Destruction

        public BrowseNodesView()
        {
            InitializeComponent();
        }

        public BrowseNodesView(BrowseNodesViewModel viewModel) : this()
        {
            DataContext = viewModel;
        }

        #endregion

        #region Callbacks

        private void RadTreeViewItem_LoadOnDemand(object sender, RadRoutedEventArgs e)
        {
            var viewModel = DataContext as BrowseNodesViewModel;

            if (viewModel is not null)
            {
                if (e.OriginalSource is RadTreeViewItem treeViewItem)
                {
                    if (treeViewItem.DataContext is NodeViewModel node)
                    {
                        viewModel.LoadChildNodes(node);

                        // Turning load on demand off once the children are loaded keeps the event
                        // from firing again for this item and loading its children a second time.
                        treeViewItem.IsLoadOnDemandEnabled = false;
                    }
                }
            }
        }

        #endregion
    }
}
