/*
 * Backs a dialog that lists service endpoints found by WCF discovery and lets the user pick one.
 * Each discovery progress report is logged and appended to Items as an EndpointItemViewModel. A
 * completion report or an explicit stop clears IsBusy, which starts true. The affirmative command
 * needs a selection and closes with an affirmative result, and the negative command closes with a
 * negative one. A grid-loaded hook adds this assembly's version to the Version column's filter.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.ServiceModel.Discovery;
using System.Windows;
using System.Windows.Input;

using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;

using Telerik.Windows.Controls;

using static DORLELIO.Cliptest.Base.GUI.DataTypes.Constants.MessageBoxButtonConstants;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    /// <summary>
    ///     Represents the ViewModel of the <see cref="Views.EndpointsDialogView" />.
    /// </summary>
    public class EndpointsViewModel : DialogViewModelBase
    {
        /// <summary>
        /// The client whose search StopDiscovery cancels, paired with the user-state object passed
        /// to CancelAsync to identify that search.
        /// </summary>
        private DiscoveryClient  _discoveryClient;
        private object           _discoveryState;

        private ObservableCollection<EndpointItemViewModel> _items
            = new ObservableCollection<EndpointItemViewModel>();

        private EndpointItemViewModel _selectedItem;
        /// <summary>
        /// Starts true, so the dialog opens busy and stopping is allowed until a completion report
        /// or a stop clears it.
        /// </summary>
        private bool                  _isBusy = true;

        private ICommand _affirmativeButtonCommand;
        private ICommand _negativeButtonCommand;
        private ICommand _stopDiscoveryCommand;
        private ICommand _gridLoadedCommand;


        /// <summary>
        ///     Gets or sets the <see cref="ObservableCollection{T}" /> of the
        ///     <see cref="EndpointItemViewModel" />s to display in the grid.
        /// </summary>
        public ObservableCollection<EndpointItemViewModel> Items
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _items;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Replacing the whole collection raises PropertyChanged so bindings move to the
                // new instance, while additions to the current one are signalled by the collection
                // itself.
                _items = value;
                RaisePropertyChanged(nameof(Items));
            }
        }


        /// <summary>
        ///     Gets or sets the selected <see cref="EndpointItemViewModel" />.
        /// </summary>
        public EndpointItemViewModel SelectedItem
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _selectedItem;
            // Raises no change notification, and CanExecuteAffirmativeButton reads it directly to
            // enable or disable the affirmative button.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set => _selectedItem = value;
        }


        /// <summary>
        ///     Gets or sets a value indicating whether the <see cref="IViewModel" /> is busy or waiting for
        ///     input.
        /// </summary>
        public new bool IsBusy
        {
            // Declared with new, so code holding this object as its base type reads the base
            // member rather than this field.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _isBusy;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isBusy = value;
                RaisePropertyChanged(nameof(IsBusy));
            }
        }


        /// <summary>
        ///     Gets or sets the <see cref="ICommand" /> for when the affirmative button is released.
        /// </summary>
        public ICommand AffirmativeButtonCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _affirmativeButtonCommand;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => _affirmativeButtonCommand = value;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExecuteAffirmativeButton(object _)
        {
            // Result is set before the close request so the handler of that request can tell which
            // button ended the dialog.
            Result = DialogResult.AFFIRMATIVE;
            RaiseRequestClose();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanExecuteAffirmativeButton(object _)
        {
            return SelectedItem != null;
        }


        /// <summary>
        ///     Gets or sets the <see cref="ICommand" /> for when the negative button is released.
        /// </summary>
        public ICommand NegativeButtonCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _negativeButtonCommand;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => _negativeButtonCommand = value;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExecuteNegativeButton(object _)
        {
            Result = DialogResult.NEGATIVE;
            RaiseRequestClose();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanExecuteNegativeButton(object _)
        {
            return true;
        }


        /// <summary>
        ///     Gets or sets the <see cref="ICommand" /> for when the discovery should stop.
        /// </summary>
        public ICommand StopDiscoveryCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _stopDiscoveryCommand;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => _stopDiscoveryCommand = value;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExecuteStopDiscovery(object _)
        {
            StopDiscovery();
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanExecuteStopDiscovery(object _)
        {
            return IsBusy;
        }


        /// <summary>
        ///     Gets or sets the <see cref="ICommand" /> that should be called when the
        ///     <see cref="RadGridView" /> has been rendered.
        /// </summary>
        public ICommand GridLoadedCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _gridLoadedCommand;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => _gridLoadedCommand = value;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExecuteGridLoaded(object _)
        {
            // Expects a RoutedEventArgs whose OriginalSource is a RadGridView, and with any other
            // argument an as-cast yields null and the next statement throws
            // NullReferenceException.
            var i = ((_ as RoutedEventArgs).OriginalSource as RadGridView);


            i.Columns[nameof(EndpointItemViewModel.Version)].ColumnFilterDescriptor
                .DistinctFilter.AddDistinctValue(Assembly.GetAssembly(typeof(EndpointsViewModel))
                                                .GetName().Version.ToString());
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanExecuteGridLoaded(object _)
        {
            return true;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void StopDiscovery()
        {
            // The field is read once, so the null check and CancelAsync use the same instance.
            var findClient = _discoveryClient;

            if (findClient != null)
            {
                // CancelAsync cancels the pending operation started with this same user-state
                // object.
                findClient.CancelAsync(_discoveryState);
            }

            // Cleared even when there is no client, which makes CanExecuteStopDiscovery report
            // false afterwards.
            IsBusy = false;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFindCompleted(object _, FindCompletedEventArgs __)
        {
            // Its signature matches the FindCompleted event, and it ends the busy state without
            // reading the event arguments, so success, failure and cancellation are handled alike.
            IsBusy = false;
        }


        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnFindProgressChanged(object _, FindProgressChangedEventArgs __)
        {
            // Builds a trace line from the endpoint's host and port and from the namespaces and
            // names of its contract types, each list joined with ", ", so two contracts in
            // namespace ns give ns, ns.
            var j = string.Format("Endpoint with address '{0}:{1}' ",
                                  __.EndpointDiscoveryMetadata.Address.Uri.Host,
                                  __.EndpointDiscoveryMetadata.Address.Uri.Port)
                    + "with endpoint '"
                    + string.Join(", ", __.EndpointDiscoveryMetadata.ContractTypeNames.Select(ctn => ctn.Namespace))
                    + "' and contract '"
                    + string.Join(", ", __.EndpointDiscoveryMetadata.ContractTypeNames.Select(ctn => ctn.Name));

            Logger.Log(LogLevels.Trace, j, LogDestination.MESSAGEBOX);

            // Each progress report appends one row, and duplicate reports are not filtered, so
            // they give duplicate rows.
            Items.Add(new EndpointItemViewModel (__.EndpointDiscoveryMetadata));
        }
    }
}
