/*
 * On first load, gives the view model the named grid view and asks it to load its settings; on
 * first unload, clears the grid view's data context and the view model's reference to it. Each
 * handler detaches itself, so each runs at most once per control.
 */
using System.Windows;
using System.Windows.Controls;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    /// <summary>
    /// Interaction logic for ListLayoutEntryView.xaml
    /// </summary>
    public partial class ListLayoutEntryView : UserControl
    {
        private ListLayoutEntryViewModel _viewModel;

        public ListLayoutEntryView()
        {
            InitializeComponent();

            Loaded += ListLayoutEntryView_Loaded;
            Unloaded += ListLayoutEntryView_Unloaded;
        }

        private void ListLayoutEntryView_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= ListLayoutEntryView_Loaded;

            _viewModel = DataContext as ListLayoutEntryViewModel;
            if (_viewModel != null)
            {
                _viewModel.GridView = GridView;

                _viewModel.LoadSettings(false);
            }
        }

        private void ListLayoutEntryView_Unloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= ListLayoutEntryView_Unloaded;

            if (_viewModel != null)
            {
                if (_viewModel.GridView != null)
                {
                    // Clearing DataContext first detaches the grid view's bindings from the view
                    // model before the reference is dropped.
                    _viewModel.GridView.DataContext = null;
                    _viewModel.GridView = null;
                }
            }
        }
    }
}
