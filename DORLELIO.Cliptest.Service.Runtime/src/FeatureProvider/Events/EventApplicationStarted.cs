/*
 * Represents the application-start event, which carries no data. A caller invokes
 * ApplicationStarted to raise the base event through OnOccurred, with a null payload. SaveSettings
 * records this event's Id and Name in a ProviderConfiguration's DefaultConfigurations list, first
 * removing an earlier entry with the same Id. Any other settings object only produces a debug log
 * entry.
 */
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.ProviderConfiguration;
using DORLELIO.Library.Settings;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Events
{
    public class EventApplicationStarted : EventBase
    {
        private const string EventName = "Application Started";
        public override bool AllowDuplication { get { return false; } }
        public override string Description { get { return EventApplicationStarted.EventName; } }
        public override EventActionTypes EventDataType { get { return EventActionTypes.ActionExecuted; } }

        /// <summary>
        /// Chains to the full constructor, passing Guid.Empty as the id and null as the name.
        /// </summary>
        public EventApplicationStarted(Guid instanceId, string instanceName, string providerName)
            : this(instanceId, instanceName, providerName, Guid.Empty, null) { }

        public EventApplicationStarted(Guid instanceId, string instanceName, string providerName, Guid id, string name) : base(instanceId, instanceName, providerName, id, name)
        {
        }

        public void ApplicationStarted()
        {
            // Passes null because application start has no clip or test data to attach.
            base.OnOccurred(new FeatureProviderEventArgs(null));
        }

        public override void SaveSettings(SettingsBase configuration)
        {
            if (configuration is ProviderConfiguration item)
            {
                // Removes only the first entry with a matching Id. The new entry is then appended,
                // so it ends up at the end of the list.
                var configurationItem = item.DefaultConfigurations.FirstOrDefault(t => t.Id == Id);
                if (configurationItem != null) item.DefaultConfigurations.Remove(configurationItem);
                // The stored entry pairs this instance's Id and Name with
                // StringsEL.ApplicationStarted.
                item.DefaultConfigurations.Add(new DefaultConfiguration(Id, Name, StringsEL.ApplicationStarted));
            }
            else
            {
                // Nothing is saved for settings that are not a ProviderConfiguration.
                Logger.Log(LogLevels.Debug, "SetEventDefaults: EventApplicationStarted", LogDestination.GUI);
            }
        }
    }
}
