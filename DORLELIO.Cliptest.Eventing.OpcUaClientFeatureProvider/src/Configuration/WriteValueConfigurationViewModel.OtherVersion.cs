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
    /// This object encapsulates a write value configuration view model. This view model contains all the
    /// information to change an OPC UA item value
    /// </summary>
    public class WriteValueConfigurationViewModel : ConfigurationViewModelBase
    {
        /// <summary>
        /// The OPC UA item to write to
        /// </summary>
        private string _item;
        /// <summary>
        /// The value to write to the OPC UA item
        /// </summary>
        private string _value;

        #region Properties

        /// <summary>
        /// Get/set the OPC UA item to write to
        /// </summary>
        public string Item
        {
            get => _item;
            set
            {
                // The setter raises a change notification only when the text really changes.
                // String equality is by value, so null equals null and an empty string differs
                // from null.
                if (value == _item) return;
                _item = value;
                RaisePropertyChanged(nameof(Item));
            }
        }

        /// <summary>
        /// Get/set the value to write to the OPC UA item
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
        public WriteValueConfigurationViewModel()
        {
            // Wire up the commands
            BrowseCommand = new RelayCommand(BrowseCommand_ExecuteHandler, BrowseCommand_CanExecuteHandler);

            // Always load the default plugin configuration
            var defaultConfig = Library.Settings.SettingsBase.GetDefaults<WriteValueConfiguration>(out var exception);
            // A failure to load the defaults is only logged and construction goes on. If
            // defaultConfig comes back null, the Update below logs again and leaves Item and Value
            // null.
            if (exception != null)
            {
                Logger.Log(LogLevels.Error, exception);
            }

            // Update
            Update(defaultConfig);
        }

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="configuration">The configuration to initialize the viewmodel with</param>
        public WriteValueConfigurationViewModel(WriteValueConfiguration configuration) : this()
        {
            // The parameterless constructor has already applied the defaults, so this overwrites
            // them. A null configuration leaves the defaults in place.
            Update(configuration);
        }

       

        #endregion

        #region Command handlers
        /// <summary>
        /// Executed when the BrowseCommand command is called
        /// </summary>
        private void BrowseCommand_ExecuteHandler(object parameter)
        {
            // Any failure while connecting, browsing or showing the window is logged below and
            // swallowed, and Item keeps its old value.
            try
            {
                // Allocation
                var window = new WindowService();
                // Browser is reached through the type, so every browse from every item view model
                // reuses the same browser instance and its selection state.
                var vm = ProviderConfigurationViewModel.Browser;
                // The browser reconnects and reloads on every browse, so it reflects the current
                // server address rather than the one in use at the last browse.
                vm.ConnectAndLoad();

                // Show browser window to select a single node
                if (window.ShowPopupWindow(vm) != true) return;

                // Update the item with the selected node
                Item = vm.SelectedNodes.FirstOrDefault()?.Id;
            }
            catch (Exception e)
            {
                // Only the first selected node is taken after the window is confirmed. If nothing
                // was selected, Item is set to null.
                Logger.Log(LogLevels.Error, e, LogDestination.Default);
            }
        }

        /// <summary>
        /// Returns whether the BrowseCommand command can be executed
        /// </summary>
        private bool BrowseCommand_CanExecuteHandler(object parameter)
        {
            // Browsing is always enabled. A missing or unreachable endpoint only shows up as the
            // exception logged in the execute handler.
            return true;
        }
        #endregion

        #region ViewModel Actions

        /// <summary>
        /// This method send a copy of the configuration data contained
        /// in this view model to the caller
        /// </summary>
        /// <returns>A write value configuration object</returns>
        public WriteValueConfiguration Save()
        {
            // Only Item and Value are copied into the new object, so a caller that needs the other
            // members must set them itself.
            return new WriteValueConfiguration
            {
                Item = Item,
                Value = Value
            };
        }

        /// <summary>
        /// This method updates this view model with the data of a given write value configuration
        /// </summary>
        /// <param name="configuration">The configuration to initialize the viewmodel with</param>
        public void Update(WriteValueConfiguration configuration)
        {
            // 'Check' arguments
            if (configuration == null)
            {
                Logger.Log(LogLevels.Error, "Could not update WriteValueConfigurationViewModel. configuration is null");
                // A null configuration leaves the current Item and Value unchanged.
                return;
            }

            // Update data
            Item = configuration.Item;
            Value = configuration.Value;
        }

        #endregion
    }
}
