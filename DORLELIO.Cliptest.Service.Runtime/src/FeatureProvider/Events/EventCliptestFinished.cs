/*
 * Represents the event for a finished clip test. A caller passes the Test to TestChanged, which
 * serializes it and raises the base event with that data through OnOccurred. SaveSettings stores
 * this event's Id and Name in a ProviderConfiguration's DefaultConfigurations list, after removing
 * the first existing entry with the same Id. Other settings objects are only logged at debug
 * level.
 */
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Cliptest.Base.DataTypes;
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
    public class EventCliptestFinished : EventBase
    {
        private const string EventName = "Cliptest Finished";
        public override bool AllowDuplication { get { return false; } }
        public override string Description { get { return EventCliptestFinished.EventName; } }
        public override EventActionTypes EventDataType { get { return EventActionTypes.TestBased; } }

        /// <summary>
        /// Delegates to the full constructor with Guid.Empty as the id and a null name.
        /// </summary>
        public EventCliptestFinished(Guid instanceId, string instanceName, string providerName)
            : this(instanceId, instanceName, providerName, Guid.Empty, null) { }

        public EventCliptestFinished(Guid instanceId, string instanceName, string providerName, Guid id, string name) : base(instanceId, instanceName, providerName, id, name)
        {
        }

        public void TestChanged(Test test)
        {
            // The test must be non-null, because Serialize is called on it directly.
            var xTest = test.Serialize<Test>(false);
            // The serialized test becomes the event payload, so subscribers receive the test data.
            OnOccurred(new FeatureProviderEventArgs(xTest));
        }

        public override void SaveSettings(SettingsBase configuration)
        {
            if (configuration is ProviderConfiguration item)
            {
                // Looks up a stored entry by Id, so that re-saving replaces it instead of adding a
                // second copy.
                var configurationItem = item.DefaultConfigurations.FirstOrDefault(t => t.Id == Id);
                if (configurationItem != null) item.DefaultConfigurations.Remove(configurationItem);

                // Appends an entry that pairs Id and Name with StringsEL.CliptestFinished.
                item.DefaultConfigurations.Add(new DefaultConfiguration(Id, Name, StringsEL.CliptestFinished));
            }
            else
            {
                // Settings of any other type are left untouched; only this debug message is
                // written to the GUI destination.
                Logger.Log(DORLELIO.Cliptest.Base.DataTypes.Enums.LogLevels.Debug, "setDefaults: EventClipTestFinished", DORLELIO.Cliptest.Base.DataTypes.Enums.LogDestination.GUI);
            }
            
        }

    }
}
