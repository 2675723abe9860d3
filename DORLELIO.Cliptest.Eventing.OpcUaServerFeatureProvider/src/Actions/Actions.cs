/*
 * Defines two actions of the OPC UA server provider that hand their work to subscribers. Execute
 * raises the action's event and returns a result carrying the action's Id, whether or not anyone
 * subscribed. ActionStart raises StartServer without data; ActionUpdateValues passes the incoming
 * event args on unchanged. Both save themselves through ServerDefaults as a default configuration
 * entry holding Id, name and class name.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Eventing.OpcUaServerFeatureProvider.Configuration;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.OpcUaServerFeatureProvider.Actions
{
    /// <summary>Starts the server (when it does not start with the service).</summary>
    public class ActionStart : ActionBase
    {
        public event EventHandler StartServer;

        public ActionStart(Guid instanceId, string instanceName, string providerName) : this(instanceId, instanceName, providerName, Guid.Empty, null) { }
        public ActionStart(Guid instanceId, string instanceName, string providerName, Guid id, string name) : base(instanceId, instanceName, providerName, id, name) { }

        public override string CapDefaultName => "Start Server";
        public override string Description => "Starts the OPC UA server";
        public override bool AllowDuplication => false;
        /// <summary>
        /// Takes every data type because Execute ignores the args.
        /// </summary>
        public override EventActionTypes SupportedDataTypes => EventActionTypes.All;

        public override ActionResult Execute(FeatureProviderEventArgs args)
        {
            StartServer?.Invoke(this, EventArgs.Empty);
            return new ActionResult(Id);
        }

        public override void SaveSettings(SettingsBase configuration) => ServerDefaults.Save(configuration, Id, Name, nameof(ActionStart));
    }

    /// <summary>Fills the tags' bookmarks from the service status or test in the event data.</summary>
    public class ActionUpdateValues : ActionBase
    {
        public event EventHandler<FeatureProviderEventArgs> UpdateValues;

        public ActionUpdateValues(Guid instanceId, string instanceName, string providerName) : this(instanceId, instanceName, providerName, Guid.Empty, null) { }
        public ActionUpdateValues(Guid instanceId, string instanceName, string providerName, Guid id, string name) : base(instanceId, instanceName, providerName, id, name) { }

        public override string CapDefaultName => "Update Values";
        public override string Description => "Updates the server's values from the service status or a test";
        public override bool AllowDuplication => false;
        /// <summary>
        /// Only test and service status data are accepted, unlike ActionStart, which takes all data
        /// types.
        /// </summary>
        public override EventActionTypes SupportedDataTypes => EventActionTypes.Test | EventActionTypes.ServiceStatus;

        public override ActionResult Execute(FeatureProviderEventArgs args)
        {
            // The args are passed through as received, so subscribers read the test or service
            // status from them.
            UpdateValues?.Invoke(this, args);
            return new ActionResult(Id);
        }

        public override void SaveSettings(SettingsBase configuration) => ServerDefaults.Save(configuration, Id, Name, nameof(ActionUpdateValues));
    }

    internal static class ServerDefaults
    {
        public static void Save(SettingsBase configuration, Guid id, string name, string type)
        {
            // Settings of any other type are ignored and nothing is saved.
            if (configuration is not ProviderConfiguration providerConfiguration) return;
            // Removing the entries with this Id before adding keeps one entry per action, so
            // saving twice replaces the entry rather than duplicating it.
            providerConfiguration.DefaultConfigurations.RemoveAll(c => c.Id == id);
            providerConfiguration.DefaultConfigurations.Add(new DefaultConfiguration(id, name, type));
        }
    }
}
