/*
 * Backs a dialog that lists services found by WCF UDP discovery and lets the user pick one. The
 * constructor starts an asynchronous find at once. Each progress event logs the endpoint and
 * appends an EndpointItemViewModel to Items, and either completion or StopDiscovery clears IsBusy.
 * The affirmative command is enabled only while an item is selected, and both buttons set Result
 * before requesting close. When the grid loads, its column filters are preset with distinct
 * values.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.Localization;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Discovery;
using System.Windows;
using System.Windows.Input;
using Telerik.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public class EndpointsViewModel : DialogViewModelBase
    {
        private DiscoveryClient _discoveryClient;
        /// <summary>
        /// Token passed to FindAsync; CancelAsync must receive the same object to cancel that
        /// particular operation.
        /// </summary>
        private object _userState;

        #region Properties

        #region Items

        private ObservableCollection<EndpointItemViewModel> _items;

        /// <summary>
        /// Raises a notification on every assignment, with no equality check.
        /// </summary>
        public ObservableCollection<EndpointItemViewModel> Items
        {
            get => _items;
            set
            {
                _items = value;
                RaisePropertyChanged(nameof(Items));
            }
        }

        #endregion

        #region SelectedItem

        private EndpointItemViewModel _selectedItem;

        /// <summary>
        /// Raises no change notification. Its only effect shown here is through the affirmative
        /// command's CanExecute, which reads it.
        /// </summary>
        public EndpointItemViewModel SelectedItem
        {
            get => _selectedItem;
            set => _selectedItem = value;
        }
        #endregion

        #region IsBusy

        private bool _isBusy;

        public bool IsBusy
        {
            get => _isBusy;
            set
            {
                _isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }

        #endregion

        #endregion

        #region Commands

        #region Affirmative

        public ICommand AffirmativeButtonCommand { get; private set; }

        private void AffirmativeButtonCommand_ExecuteHandler(object parameter)
        {
            Result = DialogResult.Affirmative;
            RaiseRequestClose();
        }

        private bool AffirmativeButtonCommand_CanExecuteHandler(object parameter)
        {
            return SelectedItem != null;
        }

        #endregion

        #region Negative

        public ICommand NegativeButtonCommand { get; private set; }

        private void NegativeButtonCommand_ExecuteHandler(object parameter)
        {
            Result = DialogResult.Negative;
            RaiseRequestClose();
        }

        private bool NegativeButtonCommand_CanExecuteHandler(object parameter)
        {
            return true;
        }

        #endregion

        #region StopDiscoveryCommand

        public ICommand StopDiscoveryCommand { get; private set; }

        private void StopDiscoveryCommand_ExecuteHandler(object parameter)
        {
            StopDiscovery();
        }

        private bool StopDiscoveryCommand_CanExecuteHandler(object parameter)
        {
            // Stopping is offered only while a search is marked as running.
            return IsBusy;
        }

        #endregion

        #region OnGridLoaded

        public ICommand GridLoadedCommand { get; private set; }

        /// <summary>
        /// Expects a RoutedEventArgs whose OriginalSource is a RadGridView. Any other parameter
        /// gives null here and the following lines throw.
        /// </summary>
        private void GridLoadedCommand_ExecuteHandler(object parameter)
        {
            var routedEventArgs = parameter as RoutedEventArgs;
            var grid = routedEventArgs.OriginalSource as RadGridView;

            // Columns are looked up by property name, and each value is added to that column's
            // distinct-value filter. The Version value is this assembly's version string, so it
            // matches only endpoints that report exactly that string.
            grid.Columns[nameof(EndpointItemViewModel.Description)].ColumnFilterDescriptor.DistinctFilter.AddDistinctValue("DORLELIO.Cliptest.Service");
            grid.Columns[nameof(EndpointItemViewModel.EndpointType)].ColumnFilterDescriptor.DistinctFilter.AddDistinctValue("Wcf");
            grid.Columns[nameof(EndpointItemViewModel.Version)].ColumnFilterDescriptor.DistinctFilter.AddDistinctValue(typeof(EndpointsViewModel).Assembly.GetName().Version.ToString());
        }

        private bool GridLoadedCommand_CanExecuteHandler(object parameter)
        {
            return true;
        }

        #endregion

        #endregion

        #region Constructors

        public EndpointsViewModel() : base(LocalizeManager.Instance.Text_UserInteraction_Title)
        {
            AffirmativeButtonCommand = new RelayCommand(
                AffirmativeButtonCommand_ExecuteHandler,
                AffirmativeButtonCommand_CanExecuteHandler);

            NegativeButtonCommand = new RelayCommand(
                NegativeButtonCommand_ExecuteHandler,
                NegativeButtonCommand_CanExecuteHandler);

            StopDiscoveryCommand = new RelayCommand(
                StopDiscoveryCommand_ExecuteHandler,
                StopDiscoveryCommand_CanExecuteHandler);

            GridLoadedCommand = new RelayCommand(
                GridLoadedCommand_ExecuteHandler,
                GridLoadedCommand_CanExecuteHandler);

            // Items must exist before the find starts, because progress events add to it.
            Items = new ObservableCollection<EndpointItemViewModel>();
            var announcementEndpoint = new UdpDiscoveryEndpoint();
            _discoveryClient = new DiscoveryClient(announcementEndpoint);
            _discoveryClient.FindProgressChanged += _discoveryClient_FindProgressChanged;
            // Handlers are attached before FindAsync so that no result is raised before they are
            // in place.
            _discoveryClient.FindCompleted += _discoveryClient_FindCompleted;

            IsBusy = true;
            _userState = new object();
            // A FindCriteria with no contract types matches services of any contract.
            _discoveryClient.FindAsync(new FindCriteria(), _userState);
        }

        #endregion

        private void StopDiscovery()
        {
            // IsBusy is cleared immediately instead of waiting for FindCompleted. The
            // null-conditional guards against a missing client.
            _discoveryClient?.CancelAsync(_userState);
            IsBusy = false;
        }

        #region EventHandlers

        /// <summary>
        /// The event arguments are not inspected, so normal completion, cancellation and error all
        /// simply end the busy state.
        /// </summary>
        private void _discoveryClient_FindCompleted(object sender, FindCompletedEventArgs e)
        {
            IsBusy = false;
        }

        private void _discoveryClient_FindProgressChanged(object sender, FindProgressChangedEventArgs e)
        {
            // Namespaces and names are joined as two separate groups, not pairwise. Example: two
            // contracts ns1:A and ns2:B produce "with Contract ns1|ns2.A|B".
            var message = $"Discovered endpoint on {e.EndpointDiscoveryMetadata.Address.Uri.Host}:{e.EndpointDiscoveryMetadata.Address.Uri.Port} " +
                          "with Contract " +
                          string.Join("|", e.EndpointDiscoveryMetadata.ContractTypeNames.Select(ctn => ctn.Namespace)) +
                          "." +
                          string.Join("|", e.EndpointDiscoveryMetadata.ContractTypeNames.Select(ctn => ctn.Name));
            Logger.Log(LogLevels.Info, message);

            // Every event adds a new item, so an endpoint reported twice appears twice.
            Items.Add(new EndpointItemViewModel(e.EndpointDiscoveryMetadata));
        }

        #endregion
    }
}
