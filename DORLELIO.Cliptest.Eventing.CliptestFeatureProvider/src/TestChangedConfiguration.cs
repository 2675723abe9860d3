/*
 * Settings object with an Id and Name, a test type, status and result, a workplace, one
 * FilterName/FilterValue pair, a delay in seconds and a list of clip status filter settings. Each
 * property carries a Setting attribute, and most of them also declare a DefaultValue.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.Events.TestChangedConfiguration;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;
using System;
using System.Collections.Generic;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class TestChangedConfiguration : SettingsBase, ICapabilityConfiguration
    {
        [Setting]
        public Guid Id { get; set; }

        [Setting(DefaultValue: "")]
        public string Name { get; set; }

        [Setting(DefaultValue: EventingTestType.NONE)]
        public EventingTestType TestType { get; set; }

        [Setting(DefaultValue: EventingTestStatus.FINISHED)]
        public EventingTestStatus TestStatus { get; set; }

        [Setting(DefaultValue: EventingTestResult.NONE)]
        public EventingTestResult TestResult { get; set; }

        [Setting(DefaultValue: "")]
        public string Workplace { get; set; }

        [Setting(DefaultValue: "")]
        public string FilterName { get; set; }

        [Setting(DefaultValue: "")]
        public string FilterValue { get; set; }


        [Setting(DefaultValue: 5)]
        public int SecondsExecutionDelay { get; set; }

        [Setting]
        public List<TestChangedClipStatusFilterConfiguration> ClipStatusFilters { get; set; }

        /// <summary>
        /// Repeats the attribute defaults in code, so an instance created with new already holds
        /// NONE type and result, FINISHED status and 5 seconds. It also starts ClipStatusFilters as
        /// an empty list rather than null, which the view model's Update relies on when it
        /// enumerates the list.
        /// </summary>
        public TestChangedConfiguration()
        {
            ClipStatusFilters = new List<TestChangedClipStatusFilterConfiguration>();

            TestType = EventingTestType.NONE;
            TestStatus = EventingTestStatus.FINISHED;
            TestResult = EventingTestResult.NONE;

            SecondsExecutionDelay = 5;
        }
    }
}
