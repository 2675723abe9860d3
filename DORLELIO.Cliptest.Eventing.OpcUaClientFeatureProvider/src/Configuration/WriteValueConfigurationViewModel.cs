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
    public class WriteValueConfigurationViewModel : ConfigurationViewModelBase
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
                // Equal values return early, so PropertyChanged fires only on a real change.
                if (value == this._item)
                {
                    return;
                }

                this._item = value;
                base.RaisePropertyChanged(nameof(this.Item));
            }
        }

        /// <summary>
        /// Gets or sets the Value.
        /// </summary>
        private string _value;
        public string Value
        {
            get
            {
                return this._value;
            }
            set
            {
                if (value == this._value)
                {
                    return;
                }

                this._value = value;
                base.RaisePropertyChanged(nameof(this.Value));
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

                var ws = new WindowService();

                // The browser connects and loads before the popup opens, so the node tree is
                // filled when it shows.
                BrowseNodesViewModel nodeBrowser = ProviderConfigurationViewModel.Browser;
                nodeBrowser.ConnectAndLoad();
                // Only an explicit true result counts as a confirmation. Cancelling leaves Item
                // unchanged.
                var result = ws.ShowPopupWindow(nodeBrowser) == true;

                if (result)
                {
                    // Only Item is taken from the browser, using the first selected node or null
                    // when nothing is selected. Value stays as the user typed it.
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

        public WriteValueConfigurationViewModel()
        {
            // Initialize the view model commands
            this.BrowseCommand =
                new RelayCommand(new Action<object>(this.BrowseCommand_ExecuteHandler),
                    new Func<object, bool>(this.BrowseCommand_CanExecuteHandler));

            // Start from the stored defaults. A load error is logged, and Update ignores a null
            // settings object.
            var settings = SettingsBase.GetDefaults<WriteValueConfiguration>(out Exception e);

            if (e != null)
            {
                Logger.Log(LogLevels.Error, e, LogDestination.Both);
            }

            this.Update(settings);
        }

        /// <summary>
        /// this() applies the defaults first, then the given configuration overwrites Item and
        /// Value. A null configuration keeps the defaults.
        /// </summary>
        public WriteValueConfigurationViewModel(WriteValueConfiguration configuration) : this()
        {
            this.Update(configuration);
        }

        #region Public Methods

        /// <summary>
        /// Create and return the instance of the configuration class which has its properties populated
        /// from the properties bound to the controls in the view.
        /// </summary>
        /// <returns></returns>
        public WriteValueConfiguration Save()
        {
            // Only Item and Value are copied, so Id and Name of the returned configuration stay at
            // their defaults.
            WriteValueConfiguration result;

            result = new WriteValueConfiguration
            {
                Item = this.Item,
                Value = this.Value
            };

            return result;
        }

        /// <summary>
        /// Update the properties of this view model instance based on the configuration instance parameter.
        /// </summary>
        /// <param name="configuration">The WriteValueConfiguration which gives us our properties</param>
        public void Update(WriteValueConfiguration configuration)
        {
            // A null configuration is logged to file only and leaves Item and Value untouched.
            if (configuration == null)
            {
                Logger.Log(LogLevels.Error,
                    "Could not update WriteValueConfigurationViewModel. configuration is null",
                    LogDestination.File);
                return;
            }

            this.Item = configuration.Item;

            this.Value = configuration.Value;

        }
        #endregion Public Methods
    }
}
