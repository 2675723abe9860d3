using DORLELIO.Cliptest.Base.GUI.Helpers;
using System;
using System.Linq;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider.Configuration.OpcUaServerBrowser;

namespace DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider.Configuration
{
    /// <summary>
    /// This object encapsulates a item change configuration view model. This view model contains all
    /// the information to monitor an OPC UA item and trigger a feature event whenever this OPC UA item
    /// changes.
    /// </summary>
    public class ItemChangedConfigurationViewModel : ConfigurationViewModelBase
    {
        /// <summary>
        /// The OPC UA item to monitor
        /// </summary>
        private string _item;
        /// <summary>
        /// The value to set with the feature event
        /// </summary>
        private string _value;

        #region Properties

        /// <summary>
        /// Get/set the OPC UA item to monitor
        /// </summary>
        public string Item
        {
            get => _item;
            set
            {
                // The setter raises a notification only on a real change. Null equals null, but an
                // empty string does not equal null.
                if (value == _item) return;
                _item = value;
                RaisePropertyChanged(nameof(Item));
            }
        }

        /// <summary>
        /// Get/set the value to set with the feature event
        /// </summary>
        public string Value
        {
            get => _value;
            set
            {
                if (value == _value) return;
                _value = value;
                RaisePropertyChanged(nameof(Value));
            }
        }

        /// <summary>
        /// Command is triggered when a browse action is initiated
        /// </summary>
        public ICommand BrowseCommand { get; private set; }

        #endregion

        #region (De)Constructors

        /// <summary>
        /// The constructor
        /// </summary>
        public ItemChangedConfigurationViewModel()
        {
            // Wire up the commands
            BrowseCommand = new RelayCommand(BrowseCommand_ExecuteHandler, BrowseCommand_CanExecuteHandler);
        }

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="configuration">The configuration to initialize the viewmodel with</param>
        public ItemChangedConfigurationViewModel(ItemChangedConfiguration configuration) : this()
        {
            // This constructor loads no defaults, so Item and Value stay null when configuration
            // is null.
            Update(configuration);
        }

       

        #endregion

        #region Command handlers
        /// <summary>
        /// Executed when the BrowseCommand command is called
        /// </summary>
        private void BrowseCommand_ExecuteHandler(object parameter)
        {
            // After confirmation only the first selected node is used. An empty selection sets
            // Item to null.
            try
            {
                // Allocation
                var window = new WindowService();
                // The shared browser instance keeps its state between browses and between item
                // view models.
                var vm = ProviderConfigurationViewModel.Browser;
                // The browser reconnects and reloads each time, so the tree follows the current
                // server address.
                vm.ConnectAndLoad();

                // Show browser window to select a single node
                if (window.ShowPopupWindow(vm) != true) return;

                // Update the item with the selected node
                Item = vm.SelectedNodes.FirstOrDefault()?.Id;
            }
            catch (Exception e)
            {
                // A connect or browse failure is logged and swallowed, and Item keeps its previous
                // value.
                Logger.Log(LogLevels.Error, e, LogDestination.Default);
            }
        }

        /// <summary>
        /// Returns whether the BrowseCommand command can be executed
        /// </summary>
        private bool BrowseCommand_CanExecuteHandler(object parameter)
        {
            // Browsing is never disabled. An unusable endpoint only surfaces as an error logged by
            // the execute handler.
            return true;
        }
        #endregion

        #region ViewModel Actions

        /// <summary>
        /// This method send a copy of the configuration data contained
        /// in this view model to the caller
        /// </summary>
        /// <returns>A item changed configuration object</returns>
        public ItemChangedConfiguration Save()
        {
            // Id and Name are not set here, so a caller that keeps them must copy them over from
            // the old configuration.
            return new ItemChangedConfiguration
            {
                Item = Item,
                Value = Value
            };
        }

        /// <summary>
        /// This method updates this view model with the data of a given
        /// item change configuration
        /// </summary>
        /// <param name="configuration">The configuration to initialize the viewmodel with</param>
        public void Update(ItemChangedConfiguration configuration)
        {
            // 'Check' arguments
            if (configuration == null)
            {
                Logger.Log(LogLevels.Error, "Could not update ItemChangedConfigurationViewModel. configuration is null");
                // A null configuration leaves the current values untouched, which are null for a
                // view model built without one.
                return;
            }

            // Update data
            Item = configuration.Item;
            Value = configuration.Value;
        }

        #endregion
    }
}
