using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace DORLELIO.Cliptest.Eventing
{
    /// <summary>
    /// The base class for event providers.
    /// </summary>
    public abstract partial class FeatureProviderBase : IDisposable
    {
        public List<CapabilityBase> Capabilities;

        /// <summary>
        /// Get or set the identifier of a provider.
        /// </summary>
        /// <value>The identifier.</value>
        public abstract Guid Id
        {
            get;
        }

        /// <summary>
        /// Get or set the name of a provider.
        /// </summary>
        /// <value>The name.</value>
        public abstract string Name
        {
            get;
        }

        /// <summary>
        /// Get or set the description of a provider.
        /// </summary>
        /// <value>The description.</value>
        public abstract string Description
        {
            get;
        }

        /// <summary>
        /// Load configuration file.
        /// </summary>
        /// <param name="path">Path to configuration file.</param>
        /// <returns>Settings object.</returns>
        protected abstract SettingsBase LoadConfiguration(string path = null);

        /// <summary>
        /// Import configuration from xml and convert to settings object.
        /// </summary>
        /// <param name="settings">Xml-Element with configuration.</param>
        /// <returns>Settings object.</returns>
        protected abstract SettingsBase ImportConfiguration(XElement settings);

        /// <summary>
        /// Init all capabilities.
        /// </summary>
        /// <param name="config">The config.</param>
        protected abstract void InitCapabilities(SettingsBase config);

        #region Instances


        /// <summary>
        /// Get unique identifier for instance.
        /// </summary>
        /// <value>The instance identifier.</value>
        public Guid InstanceId
        {
            get;
        }

        /// <summary>
        /// Gets the name of the instance.
        /// </summary>
        /// <value>The name of the instance.</value>
        public string InstanceName
        {
            get;
        }

        /// <summary>
        /// UI to configure.
        /// </summary>
        /// <value>The configuration control.</value>
        public virtual object ConfigurationControl
        {
            get
            {
                return null;
            }
        }
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="FeatureProviderBase" /> class.
        /// </summary>
        protected FeatureProviderBase(Guid instanceId, string instanceName)
        {
            // Both lists are created first, so SaveSettings and Dispose can enumerate them without
            // a null check. Capabilities is a public field and can still be replaced.
            Capabilities = new List<CapabilityBase>();
            Conditions = new List<ConditionBase>();
            InstanceId = instanceId;
            InstanceName = instanceName;
        }
        #region capability
        /// <summary>
        /// Factory method to create a capacility.
        /// </summary>
        /// <param name="source">The capacility source to create.</param>
        /// <returns>Capability object.</returns>
        public virtual CapabilityBase AddCapability(CapabilityBase source)
        {
            // The base returns null and adds nothing unless overridden.
            return null;
        }

        /// <summary>
        /// Gets the default configuration for capability.
        /// </summary>
        /// <param name="source">Source capability.</param>
        /// <returns>Default configuration.</returns>
        public virtual SettingsBase GetDefaultConfiguration(CapabilityBase source)
        {
            Exception ex;
            // The source is ignored and any load error in ex is discarded. Callers get whatever
            // GetDefaults returns for DefaultConfiguration.
            return SettingsBase.GetDefaults<DefaultConfiguration>(out ex);
        }

        /// <summary>
        /// Factory method.
        /// </summary>
        /// <param name="source"></param>
        /// <returns>Capability object, Null if not found</returns>
        public virtual CapabilityBase RemoveCapability(CapabilityBase source)
        {
            // Null means not found; the base never removes anything.
            return null;
        }

        /// <summary>
        /// Get list of condidions.
        /// </summary>
        /// <value>The conditions.</value>
        public List<ConditionBase> Conditions { get; set; }
        #endregion

        public virtual void SaveSettings()
        {
            // With no view model, or a null result from Save, the current Configuration is kept.
            // This runs first so capabilities and conditions write into the same object that is
            // then saved.
            Configuration = ConfigurationViewModel?.Save() ?? Configuration;
            foreach (var cap in this.Capabilities)
            {
                cap.SaveSettings(Configuration);
            }
            foreach (var con in this.Conditions)
            {
                con.SaveSettings(Configuration);
            }
            // Written last, after every capability and condition has added its state.
            SettingsBase.Write(Configuration, this.GetSettingsPath());
        }

        public void UpdateSettings(XElement settingsData)
        {
            // A null element means no imported data, so settings come from LoadConfiguration with
            // its default path.
            Configuration = (settingsData != null)
                ? ImportConfiguration(settingsData)
                : LoadConfiguration();
            // ConfigurationViewModel must be set here; there is no null fallback as in
            // SaveSettings. The view model is updated before capabilities are rebuilt from the
            // same configuration.
            ConfigurationViewModel.Update(Configuration);
            InitCapabilities(Configuration);
        }

        public virtual XElement ExportSettings()
        {
            try
            {
                return SettingsBase.Export(Configuration);
            }
            catch (Exception ex)
            {
                // Export failures are logged and returned as null, so callers must handle a null
                // element.
                Logger.Log(LogLevels.Error, ex);
                return null;
            }
        }

        /// <summary>
        /// Get current configuration for the eventing provider.
        /// </summary>
        /// <value>The configuration.</value>
        public SettingsBase Configuration { get; set; }

        /// <summary>
        /// ViewModel for the configuration pane
        /// </summary>
        /// <value>The configuration view model.</value>
        protected ProviderConfigurationViewModelBase ConfigurationViewModel { get; set; }

        #region library dis-/positioning
        public virtual void UpdateMasterData(MasterData masterdata)
        {
        }

        /// <summary>
        /// Empty by default; providers with running work override Start and Stop.
        /// </summary>
        public virtual void Start()
        {
        }

        public virtual void Stop()
        {
        }
        #endregion

        #region test/phone event handling

        public virtual void HandleTestChanged(object sender, TestChangedEventArgs e)
        {
            // no handling yet
        }

        public virtual void HandleFilteredClipReceived(object sender, ClipReceivedEventArgs e)
        {
            // no handling yet
        }

        public virtual void HandleRestMessageReceived(object sender, DataExchangeEventArgs e)
        {
            // no handling yet
        }

        public virtual void HandleScanReceived(object sender, ClientMessageEventArgs e)
        {
            // no handling yet
        }
        #endregion

        #region application startup event
        /// <summary>
        /// Handles the event after startup immideately before
        /// the main window is shown.
        /// </summary>
        public virtual void HandleApplicationStatupFinished()
        {
            // no handling yet
        }
        #endregion

        #region Helper

        protected IEnumerable<CapabilityBase> CreateOrDefault<T>(IEnumerable<DefaultConfiguration> configurations)
        {
            // The input is copied once so it is not enumerated twice. Entries match on T's simple
            // type name, without namespace. For example, Types A, B, A with T named A yield two
            // capabilities.
            var _configList = configurations.ToList();
            if (!_configList.Any(config => config.Type == typeof(T).Name))
            {
                var defaults = new List<CapabilityBase>();
                // With no match, one default is built. T needs a public constructor taking (Guid,
                // string, string), and for matches one that also takes the config id and name.
                // Otherwise Activator throws MissingMethodException.
                defaults.Add(((CapabilityBase)Activator.CreateInstance(typeof(T),
                    this.InstanceId,
                    this.InstanceName,
                    this.Name)));
                return defaults;
            }
            // Select is lazy, so each enumeration of the result creates new instances.
            return _configList.Where(config => config.Type == typeof(T).Name)
                .Select(config => ((CapabilityBase)Activator.CreateInstance(typeof(T),
                    this.InstanceId,
                    this.InstanceName,
                    this.Name,
                    config.Id,
                    config.Name)));
        }

        protected IEnumerable<ConditionBase> CreateOrDefaultCondition<T>(IEnumerable<DefaultConfiguration> configurations)
        {
            var _configList = configurations.ToList();
            if (!_configList.Any(config => config.Type == typeof(T).Name))
            {
                var defaults = new List<ConditionBase>();
                // T receives Guid.Empty, which ConditionBase turns into a new Id, and no name.
                defaults.Add(((ConditionBase)Activator.CreateInstance(typeof(T),
                    this.InstanceId,
                    this.InstanceName,
                    this.Name,
                    Guid.Empty)));
                return defaults;
            }
            return _configList.Where(config => config.Type == typeof(T).Name)
                .Select(config => ((ConditionBase)Activator.CreateInstance(typeof(T),
                    this.InstanceId,
                    this.InstanceName,
                    this.Name,
                    config.Id)));
        }

        protected IEnumerable<ConditionBase> CreateOrDefaultCondition(IEnumerable<DefaultConfiguration> configurations, ConditionBase condition)
        {
            var _configList = configurations.ToList();
            // Every entry counts here, whatever its Type. Condition is used only for its runtime
            // type and must not be null.
            if (!_configList.Any())
            {
                var defaults = new List<ConditionBase>();
                defaults.Add(((ConditionBase)Activator.CreateInstance(condition.GetType(),
                    this.InstanceId,
                    this.InstanceName,
                    this.Name,
                    Guid.Empty)));
                return defaults;
            }
            return _configList.Select(config => ((ConditionBase)Activator.CreateInstance(condition.GetType(),
                    this.InstanceId,
                    this.InstanceName,
                    this.Name,
                    config.Id)));
        }

        protected IEnumerable<CapabilityBase> CreateOrDefaultWithConfig<TCap, TConfig>(IEnumerable<ICapabilityConfiguration> configurations)
            where TConfig : SettingsBase
        {
            var _configList = configurations.ToList();
            if (!_configList.Any())
            {
                var defaults = new List<CapabilityBase>();
                // A default gets a new Guid and TConfig defaults, with any load error discarded.
                // Its empty name falls back to CapDefaultName if passed on to the base
                // constructor.
                defaults.Add(((CapabilityBase)Activator.CreateInstance(typeof(TCap),
                    this.InstanceId,
                    this.InstanceName,
                    this.Name,
                    SettingsBase.GetDefaults<TConfig>(out _),
                    Guid.NewGuid(),
                    string.Empty)));
                return defaults;
            }

            // Each entry is passed both as the configuration object and for its own Id and Name.
            // The result is lazy, like the other helpers.
            return _configList.Select(config => ((CapabilityBase)Activator.CreateInstance(typeof(TCap),
                    this.InstanceId,
                    this.InstanceName,
                    this.Name,
                    config,
                    config.Id,
                    config.Name)));
        }

        protected IEnumerable<ConditionBase> CreateOrDefaultConditionWithConfig<TCond, TConfig>(IEnumerable<IConditionConfiguration> configurations)
            where TConfig : SettingsBase
        {
            var _configList = configurations.ToList();
            if (!_configList.Any())
            {
                var defaults = new List<ConditionBase>();
                // Same default rules as for capabilities, with TCond in place of TCap.
                defaults.Add(((ConditionBase)Activator.CreateInstance(typeof(TCond),
                    this.InstanceId,
                    this.InstanceName,
                    this.Name,
                    SettingsBase.GetDefaults<TConfig>(out _),
                    Guid.NewGuid(),
                    string.Empty)));
                return defaults;
            }

            return _configList.Select(config => ((ConditionBase)Activator.CreateInstance(typeof(TCond),
                    this.InstanceId,
                    this.InstanceName,
                    this.Name,
                    config,
                    config.Id,
                    config.Name)));
        }
        #endregion

        /// <summary>
        /// Method to disposable resources.
        /// </summary>
        /// <param name="disposing">
        /// If disposing equals true, the method has been called directly
        /// or indirectly by a user's code. Managed and unmanaged resources
        /// can be disposed.
        /// If false, the method has been called by the
        /// runtime from inside the finalizer and you should not reference
        /// other objects. Only unmanaged resources can be disposed.
        /// </param>    
        protected virtual void Dispose(bool disposing)
        {
            if (Disposed)
                return;

            // Capabilities are disposed only when disposing is true; the public Dispose always
            // passes true.
            if (disposing)
            {
                // Free any other managed objects here.
                foreach (var capability in Capabilities)
                {
                    capability.Dispose();
                }
            }

            Disposed = true;
        }

        /// <summary>
        /// This code added to correctly implement the disposable pattern.
        /// </summary>
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        protected bool Disposed;
    }
}
