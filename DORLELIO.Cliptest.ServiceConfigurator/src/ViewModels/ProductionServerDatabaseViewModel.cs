using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Misc;

#nullable enable

namespace DORLELIO.Cliptest.Service.GUI.ViewModels
{
    /// <summary>
    /// Settings page for choosing the production-server plugin. Plugins load on a worker thread,
    /// and a stored choice only takes effect once they are loaded.
    /// </summary>
    public class ProductionServerDatabaseViewModel : PageViewModelBase
    {
        #region PRIVATE MEMBERS

        /// <summary>
        /// Name of the ProductionServer interface used if none is configured
        /// </summary>
        private const string DefaultProductionServerInterface = "Default";

        /// <summary>
        /// Passed ProductionServers
        /// </summary>
        private IEnumerable<IProductionServer>? productionServerComponents;

        /// <summary>
        /// ProductionServer interfaces are loading
        /// </summary>
        private bool loadingConnectionProductionServerInterfaces;
        /// <summary>
        /// Service configuration
        /// </summary>
        private AppConfigService appConfig;

        /// <summary>
        /// Name of the ProductionServer
        /// </summary>
        private string? productionServerInterface;

        /// <summary>
        /// ProductionServer which has been selected
        /// </summary>
        private IProductionServer? connectionProductionServer;

        /// <summary>
        /// List of ProductionServers which are loaded
        /// </summary>
        private ExtendedObservableCollection<string>? productionServerInterfaces;

        /// <summary>
        /// Version number of the ProductionServer
        /// </summary>
        private string version;

        /// <summary>
        /// Denotes if a ProductionServer interface is available
        /// If so, the combobox will be activated
        /// </summary>
        private bool productionServerAvailable;
        #endregion

        #region INTERFACE PROPERTIES


        /// <summary>
        /// Name of the ProductionServer
        /// </summary>
        public string? ProductionServerInterface
        {
            get => this.productionServerInterface;
            set
            {
                // Choosing the same name again returns here and does not mark settings as changed.
                if (value == this.productionServerInterface)
                    return;

                this.productionServerInterface = value;
                this.RaisePropertyChanged();

                // Set the connectionProductionServer according
                var connectionProductionServer = this.productionServerComponents?.FirstOrDefault(a => a.Name.Equals(value));
                if (connectionProductionServer == null)
                {
                    // A name with no loaded component is still stored and still marks settings as
                    // changed. ConnectionProductionServer and Version keep their previous values.
                    SettingsViewModel.SettingsChanged = true;
                    return;
                }

                this.ConnectionProductionServer = connectionProductionServer;

                // Version
                this.Version =
                    System.Reflection.Assembly.GetAssembly(connectionProductionServer.GetType()).GetName().Version.ToString();

                // Denote changed settings
                SettingsViewModel.SettingsChanged = true;
            }
        }

        /// <summary>
        /// ProductionServer which has been selected
        /// </summary>
        public IProductionServer? ConnectionProductionServer
        {
            get => this.connectionProductionServer;
            // The old component is unsubscribed before switching, so only the selected one can
            // mark settings as changed. The handler is attached after UpdateSettings, so a
            // SettingsChanged raised during that call is not handled here.
            set
            {
                // Has something changed?
                if (this.connectionProductionServer == value)
                    return;

                // Unregister settings event
                if (this.connectionProductionServer != null)
                    this.connectionProductionServer.SettingsChanged -= this.OnProductionServerSettingsChanged;

                // Set new ProductionServer
                this.connectionProductionServer = value;

                // Update this ProductionServers settings
                this.connectionProductionServer!.UpdateSettings(); // the interface must always be updated

                // Register for settings change
                this.connectionProductionServer.SettingsChanged += this.OnProductionServerSettingsChanged;

                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// List of ProductionServers which are loaded
        /// </summary>
        public ExtendedObservableCollection<string>? ProductionServerInterfaces
        {
            get => this.productionServerInterfaces;
            set
            {
                if (value == this.productionServerInterfaces)
                    return;

                this.productionServerInterfaces = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Version number of the ProductionServer
        /// </summary>
        public string Version
        {
            get => this.version;
            set
            {
                if (value == this.version)
                    return;

                this.version = value;
                this.RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Denotes if a ProductionServer interface is available
        /// If so, the combobox will be activated
        /// </summary>
        public bool ProductionServerAvailable
        {
            get => this.productionServerAvailable;
            set
            {
                if (value == this.productionServerAvailable)
                    return;

                this.productionServerAvailable = value;
                this.RaisePropertyChanged();
            }
        }

        #endregion

        public ProductionServerDatabaseViewModel()
        {
            UpdateAsync();
        }

        /// <summary>
        /// Denotes changed settings of the selected ProductionServer
        /// </summary>
        private void OnProductionServerSettingsChanged(object? sender, EventArgs e)
        {
            // Any settings change inside the selected component marks this page's settings as
            // changed.
            SettingsViewModel.SettingsChanged = true;
        }

        /// <summary>
        /// Async Update of the started page
        /// </summary>
        private async void UpdateAsync()
        {
            // Perform update in own thread!
            await Task.Factory.StartNew(this.ProductionServerCallback);
        }

        #region Update

        /// <summary>
        /// Updates the control
        /// </summary>
        /// <param name="config"></param>
        public void Update(AppConfigService config)
        {
            // The config is stored even when the update is postponed, so the load callback applies
            // the most recent config passed in.
            this.appConfig = config;

            // Interfaces are still loading, the update follows after loading
            if (this.loadingConnectionProductionServerInterfaces)
            {
                // ProductionServerCallback calls Update again with the stored config when loading
                // ends, so nothing is lost by returning here.
                Logger.Log(LogLevels.Debug, "ProductionServer interfaces are still loading, update postponed");
                return;
            }

            // Default ProductionServer
            var defaultProductionServer = this.productionServerComponents?.FirstOrDefault(a => a.Name.Equals(DefaultProductionServerInterface));

			// Check service settings and set according to these settings
			var modelView = this.productionServerComponents?.FirstOrDefault(a => a.Name.Equals(string.IsNullOrEmpty(this.appConfig.ProductionServerInterface) ? DefaultProductionServerInterface : this.appConfig.ProductionServerInterface));
			// A null or empty configured name selects "Default". An unknown name also falls back
			// to "Default". If that is missing too, the current selection is kept unchanged.
			if (modelView == null)
			{
				Logger.Log(LogLevels.Error,
					$"There is no production server ({this.appConfig.ProductionServerInterface}) available. Please check!!");

                // Fall back to the default ProductionServer
                modelView = defaultProductionServer;
                if (modelView == null)
                {
                    Logger.Log(LogLevels.Fatal, "There is no default production server available. Please check!!");
                    return;
                }
			}

			// Set the connectionProductionServer
			this.ConnectionProductionServer = modelView;

			// Set the name
			this.ProductionServerInterface = modelView.Name;
		}         
        
        /// <summary>
        /// Save configuration
        /// </summary>
        /// <param name="config"></param>
        public void Save(AppConfigService config)
        {
            // Database interface to use

            config.ProductionServerInterface = this.ProductionServerInterface;            

            // Update ProductionServer settings
            this.ConnectionProductionServer?.SaveSettings();
        }
        #endregion

        #region ProductionServer Load Callback

        /// <summary>
        /// Loads all ProductionServer interface components
        /// </summary>
        private void ProductionServerCallback()
        {
            // This runs on a worker thread started by UpdateAsync. While the flag is set, Update
            // only stores the config and returns.
            try
            {
                // Denote loading
                this.loadingConnectionProductionServerInterfaces = true;

                // Get the service database interfaces
                var moduleLoader = new ProductionInterfaceLoader();
                // Send message if import fails
                if (!moduleLoader.DoImport(out var msg))
                {
                    // A failed import is only logged. Whatever components the loader still returns
                    // are listed.
                    Logger.Log(LogLevels.Error, $"{ServiceStrings.STR_DATABASE_CALLBACK_LOAD_PRODUCTIONSERVER_DEVICES}{msg}");
                }
                // Get ProductionServer components
                this.productionServerComponents = moduleLoader.GetAllComponents();

                // Get the ProductionServer modules
                if (this.ProductionServerInterfaces == null)
                {
                    this.ProductionServerInterfaces = new ExtendedObservableCollection<string>();
                }

                // Add the loaded interfaces
                this.ProductionServerInterfaces.AddRange(this.productionServerComponents.Select(ps=>ps.Name));

                // Show combobox, if more than one option is available
                this.ProductionServerAvailable = this.ProductionServerInterfaces.Count > 1;

                // No more callback loading
                this.loadingConnectionProductionServerInterfaces = false;
				// Update
				this.Update(this.appConfig);
				// Applying the stored choice in Update goes through the ProductionServerInterface
				// setter, which marks settings as changed. Resetting the flag afterwards means
				// that loading the page does not count as a user edit. Dispatcher.Invoke runs the
				// reset on the UI thread and blocks this worker until it has run.
				Application.Current.Dispatcher.Invoke(() => SettingsViewModel.SettingsChanged = false);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex, LogDestination.Text);
                // The flag is cleared here as well. Otherwise every later Update would be
                // postponed indefinitely.
                this.loadingConnectionProductionServerInterfaces = false;
            }
        }

        #endregion
    }
}
