/*
 * Captures the ListLayoutEntryViewModel from the DataContext once the control has loaded. Its
 * Loaded and Unloaded handlers each detach themselves the first time they run.
 */
using System.Windows;
using System.Windows.Controls;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    /// <summary>
    /// Interaction logic for DataGridLayoutEntryView.xaml
    /// </summary>
    public partial class DataGridLayoutEntryView : UserControl
    {
        #region - Fields -

        /// <summary>
        /// Null until Loaded, and stays null if the DataContext is not a ListLayoutEntryViewModel,
        /// since it is set with an as-cast.
        /// </summary>
        private ListLayoutEntryViewModel? viewModel;

        #endregion

        #region - Constructors -

        /// <summary>
        /// Initialize the control.
        /// </summary>
        public DataGridLayoutEntryView()
        {
            this.InitializeComponent();
            this.Loaded += this.HandleLoaded;
            this.Unloaded += this.HandleUnloaded;
        }

        #endregion

        #region - Destructors -

        #endregion

        #region - Properties -

        #endregion

        #region - Methods -

        private void HandleLoaded(object sender, RoutedEventArgs args)
        {
            // Removed first, so the view model is captured only on the first load.
            this.Loaded -= this.HandleLoaded;
            this.viewModel = this.DataContext as ListLayoutEntryViewModel;
        }

        private void HandleUnloaded(object sender, RoutedEventArgs args)
        {
            this.Unloaded -= this.HandleUnloaded;
        }

        #endregion
    }
}
