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
    /// This object encapsulates a item read configuration view model. This view model contains all
    /// the information to read an OPC UA item and trigger a feature event.
    /// </summary>
    public class ItemReadConfigurationViewModel : ConfigurationViewModelBase
    {
        /// <summary>
        /// The OPC UA item to read
        /// </summary>
        private string _item;
        /// <summary>
        /// The value to set with the feature event
        /// </summary>
        private string _value;

        #region Properties

        /// <summary>
        /// Get/set the OPC UA item to read
        /// </summary>
        public string Item
        {
            get => _item;
            set
            {
                // The setter notifies only on a real change. Null and an empty string count as
                // different values.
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
        public ItemReadConfigurationViewModel()
        {
            // Wire up the commands
            BrowseCommand = new RelayCommand(BrowseCommand_ExecuteHandler, BrowseCommand_CanExecuteHandler);
        }

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="configuration">The configuration to initialize the viewmodel with</param>
        public ItemReadConfigurationViewModel(ItemReadConfiguration configuration) : this()
        {
            // No defaults are loaded first, so a null configuration leaves Item and Value null.
            Update(configuration);
        }

       

        #endregion

        #region Command handlers
        /// <summary>
        /// Executed when the BrowseCommand command is called
        /// </summary>
        private void BrowseCommand_ExecuteHandler(object parameter)
        {
            // Only the first selected node counts. Confirming with no selection sets Item to null.
            try
            {
                // Allocation
                var window = new WindowService();
                // The browser instance is shared, so its selection state carries over from any
                // earlier browse.
                var vm = ProviderConfigurationViewModel.Browser;
                // The browser reconnects and reloads on every browse, so the tree matches the
                // current server address.
                vm.ConnectAndLoad();

                // Show browser window to select a single node
                if (window.ShowPopupWindow(vm) != true) return;

                // Update the item with the selected node
                Item = vm.SelectedNodes.FirstOrDefault()?.Id;
            }
            catch (Exception e)
            {
                // Connect, browse and window errors are logged and swallowed, and Item is left as
                // it was.
                Logger.Log(LogLevels.Error, e, LogDestination.Default);
            }
        }

        /// <summary>
        /// Returns whether the BrowseCommand command can be executed
        /// </summary>
        private bool BrowseCommand_CanExecuteHandler(object parameter)
        {
            // Browsing is always allowed, and failures are handled by the execute handler's catch.
            return true;
        }
        #endregion

        #region ViewModel Actions

        /// <summary>
        /// This method send a copy of the configuration data contained
        /// in this view model to the caller
        /// </summary>
        /// <returns>A item read configuration object</returns>
        public ItemReadConfiguration Save()
        {
            // Id and Name are left unset here, so the caller must carry them over if they are to
            // survive a save.
            return new ItemReadConfiguration
            {
                Item = Item,
                Value = Value
            };
        }

        /// <summary>
        /// This method updates this view model with the data of a given
        /// item read configuration
        /// </summary>
        /// <param name="configuration">The configuration to initialize the viewmodel with</param>
        public void Update(ItemReadConfiguration configuration)
        {
            // 'Check' arguments
            if (configuration == null)
            {
                Logger.Log(LogLevels.Error, "Could not update ItemReadConfigurationViewModel. configuration is null");
                // A null configuration changes nothing, so the values stay null on a freshly built
                // view model.
                return;
            }

            // Update data
            Item = configuration.Item;
            Value = configuration.Value;
        }

        #endregion
    }
}
