/*
 * Represents the event for a finished empty test. TestChanged serializes the Test it receives and
 * raises the base event with that serialized data as the payload. SaveSettings keeps one entry per
 * save in a ProviderConfiguration's DefaultConfigurations list: it removes the first entry with
 * this Id, then appends a fresh one. Any other settings type only produces a debug log line.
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
    public class EventEmptytestFinished : EventBase
    {
        private const string EventName = "Emptytest Finished";
        public override bool AllowDuplication { get { return false; } }
        public override string Description { get { return EventEmptytestFinished.EventName; } }
        public override EventActionTypes EventDataType { get { return EventActionTypes.TestBased; } }

        /// <summary>
        /// Calls the full constructor with an empty Guid as the id and null as the name.
        /// </summary>
        public EventEmptytestFinished(Guid instanceId, string instanceName, string providerName)
            : this(instanceId, instanceName, providerName, Guid.Empty, null) { }

        public EventEmptytestFinished(Guid instanceId, string instanceName, string providerName, Guid id, string name) : base(instanceId, instanceName, providerName, id, name)
        {
        }

        public void TestChanged(Test test)
        {
            // Calls Serialize on the test directly, so a null test cannot be passed.
            var xTest = test.Serialize<Test>(false);
            // Raises the event with the serialized test attached, so handlers see the finished
            // test's data.
            OnOccurred(new FeatureProviderEventArgs(xTest));
        }

        public override void SaveSettings(SettingsBase configuration)
        {
            if (configuration is ProviderConfiguration item)
            {
                // Finds the existing entry by Id. Removing it first keeps the following Add from
                // creating a duplicate.
                var configurationItem = item.DefaultConfigurations.FirstOrDefault(t => t.Id == Id);
                if (configurationItem != null) item.DefaultConfigurations.Remove(configurationItem);

                // The new entry, appended at the end, combines Id and Name with
                // StringsEL.EmptytestFinished.
                item.DefaultConfigurations.Add(new DefaultConfiguration(Id, Name, StringsEL.EmptytestFinished));
            }
            else
            {
                // Only a GUI debug message is written here, and the given settings object is not
                // modified.
                Logger.Log(DORLELIO.Cliptest.Base.DataTypes.Enums.LogLevels.Debug, "setDefaults: EventEmptytestFinished", DORLELIO.Cliptest.Base.DataTypes.Enums.LogDestination.GUI);
            }

        }
    }
}
