// Types of the eventing base that its callers use and no file defines (written from their callers).
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing
{
    /// <summary>
    /// Data of an occurred event, handed to conditions and actions.
    /// </summary>
    public partial class FeatureProviderEventArgs : EventArgs
    {
        public XElement Data { get; }

        /// <summary>
        /// Identifies this occurrence in the log.
        /// </summary>
        public Guid Id { get; } = Guid.NewGuid();

        public FeatureProviderEventArgs(XElement data)
        {
            Data = data;
        }
    }

    /// <summary>
    /// Stored entry of a capability or condition without a configuration of its own: its type name, id and name.
    /// </summary>
    public partial class DefaultConfiguration : SettingsBase
    {
        [Setting]
        public string Type { get; set; }
        [Setting]
        public Guid Id { get; set; }
        [Setting]
        public string Name { get; set; }

        public DefaultConfiguration()
        {
        }

        public DefaultConfiguration(Guid id, string name, string type)
        {
            Id = id;
            Name = name;
            Type = type;
        }
    }

    /// <summary>
    /// Result of an executed action.
    /// </summary>
    public partial class ActionResult
    {
        public Guid ActionId { get; }

        public ActionResult(Guid actionId)
        {
            ActionId = actionId;
        }
    }

    /// <summary>
    /// A capability that raises Occurred; the event manager runs the linked actions.
    /// </summary>
    public abstract partial class EventBase : CapabilityBase
    {
        protected EventBase(Guid instanceId, string instanceName, string providerName, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name)
        {
        }

        public abstract EventActionTypes EventDataType { get; }

        public override string CapDefaultName => GetType().Name;

        public event EventHandler<FeatureProviderEventArgs> Occurred;

        public int OccuredCount { get; private set; }

        public DateTime LastOccuredAt { get; private set; }

        protected void OnOccurred(FeatureProviderEventArgs args)
        {
            OccuredCount++;
            LastOccuredAt = DateTime.Now;
            Occurred?.Invoke(this, args);
        }
    }

    /// <summary>
    /// A capability that the event manager executes when a linked event occurs.
    /// </summary>
    public abstract partial class ActionBase : CapabilityBase
    {
        protected ActionBase(Guid instanceId, string instanceName, string providerName, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name)
        {
        }

        public abstract EventActionTypes SupportedDataTypes { get; }

        public override string CapDefaultName => GetType().Name;

        public int ExecuteCount { get; set; }

        public DateTime LastExecutedAt { get; set; }

        public abstract ActionResult Execute(FeatureProviderEventArgs args);
    }

    /// <summary>
    /// A link of an event to an action, with the conditions that must all hold.
    /// </summary>
    public partial class EventActionLink
    {
        public Guid EventProviderId { get; set; }
        public Guid ActionProviderId { get; set; }
        public EventBase Event { get; set; }
        public ActionBase Action { get; set; }
        public List<ConditionBase> Conditions { get; set; } = new List<ConditionBase>();
        public bool IsEnabled { get; set; } = true;
    }

    public static class FeatureProviderExtensions
    {
        /// <summary>
        /// Settings file of a provider instance, in the eventing configuration folder.
        /// </summary>
        public static string GetSettingsPath(this FeatureProviderBase provider) => Path.Combine(SettingsBase.DefaultFolder, Constants.ProgrammDataCompanyFolder, Constants.ProgrammDataProductFolder, Constants.AppConfigEventingFolder, provider.InstanceId + ".settings");
    }
}
