using DORLELIO.Cliptest.Base.GUI.Helpers;
using System;
using System.Linq;
using System.IO;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Library.Settings;
using DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider.Configuration.OpcUaServerBrowser;

namespace DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider.Configuration
{
    /// <summary>
    /// Derives from ConfigurationViewModelBase.
    /// The View Model "exposes" some properties that CAN be bound to from the View.
    /// </summary>
    public class ReadValueConfigurationViewModel : ConfigurationViewModelBase
    {
        #region Public Properties

        /// <summary>
        /// Gets or sets the Item.
        /// </summary>
        private string _item;
        public string Item
        {
            get
            {
                return this._item;
            }
            set
            {
                // Equal values return early, so PropertyChanged is raised only on a real change,
                // e.g. not when Update reapplies the same Item.
                if (value == this._item)
                {
                    return;
                }

                this._item = value;
                base.RaisePropertyChanged(nameof(this.Item));
            }
        }

        public ICommand BrowseCommand { get; private set; }

        #endregion

        #region Private Methods

        #region "Action"

        private void BrowseCommand_ExecuteHandler(object parameter)
        {
            try
            {
                var result = false;

                var ws = new WindowService();

                // The browser connects and loads before the popup opens, so the node tree is
                // filled when it shows.
                BrowseNodesViewModel nodeBrowser = ProviderConfigurationViewModel.Browser;
                nodeBrowser.ConnectAndLoad();
                // Only an explicit true result counts as a confirmation. Closing or cancelling the
                // popup leaves Item unchanged.
                result = ws.ShowPopupWindow(nodeBrowser) == true;
                if (result)
                {
                    // Only the first selected node is used. With an empty selection, Item becomes
                    // null.
                    this.Item = nodeBrowser.SelectedNodes.FirstOrDefault()?.Id;
                }
            }
            catch (Exception e)
            {
                // Connection or browse failures are logged to file only, and Item keeps its
                // previous value.
                Logger.Log(LogLevels.Error, e, LogDestination.File);
            }
        }

        /// <summary>
        /// Browsing is always allowed.
        /// </summary>
        private bool BrowseCommand_CanExecuteHandler(object parameter)
        {
            var result = true;
            return result;
        }

        #endregion

        #endregion Private Methods

        public ReadValueConfigurationViewModel()
        {
            // Initialize the view model commands
            this.BrowseCommand =
                new RelayCommand(new Action<object>(this.BrowseCommand_ExecuteHandler),
                    new Func<object, bool>(this.BrowseCommand_CanExecuteHandler));

            // Start from the stored defaults. If loading them fails, the error is logged and
            // Update still runs; Update ignores a null settings object.
            var settings = SettingsBase.GetDefaults<ReadValueConfiguration>(out Exception e);

            if (e != null)
            {
                Logger.Log(LogLevels.Error, e, LogDestination.Both);
            }

            this.Update(settings);
        }

        /// <summary>
        /// this() applies the defaults first, then the given configuration overwrites them. A null
        /// configuration keeps the defaults.
        /// </summary>
        public ReadValueConfigurationViewModel(ReadValueConfiguration configuration) : this()
        {
            this.Update(configuration);
        }

        #region Public Methods

        /// <summary>
        /// Create and return the instance of the configuration class which has its properties populated
        /// from the properties bound to the controls in the view.
        /// </summary>
        /// <returns></returns>
        public ReadValueConfiguration Save()
        {
            // Only Item is copied, so Id and Name of the returned configuration are left at their
            // default values.
            ReadValueConfiguration result;

            result = new ReadValueConfiguration
            {
                Item = this.Item
            };

            return result;
        }

        /// <summary>
        /// Update the properties of this view model instance based on the configuration instance parameter.
        /// </summary>
        /// <param name="configuration">The ReadValueConfiguration which gives us our properties</param>
        public void Update(ReadValueConfiguration configuration)
        {
            // A null configuration is logged and leaves the current Item untouched.
            if (configuration == null)
            {
                Logger.Log(LogLevels.Error,
                    "Could not update ReadValueConfigurationViewModel. configuration is null",
                    LogDestination.Both);
                return;
            }

            this.Item = configuration.Item;

        }
        #endregion Public Methods
    }
}
