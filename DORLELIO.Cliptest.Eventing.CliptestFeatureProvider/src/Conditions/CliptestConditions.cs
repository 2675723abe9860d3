/*
 * Supplies three conditions for the cliptest provider. One condition reads the test from the event
 * data, and the other two ask the StaticProcessor singleton whether a test of a given type is
 * running at the configured workplace, without looking at the event. All three save through one
 * shared helper that replaces the configuration entry with the same Id in the matching list.
 */
using System;
using System.Linq;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.ProviderConfiguration;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Conditions
{
    /// <summary>
    /// Holds when the test in the event data was not skipped.
    /// </summary>
    public class TestNotSkippedCondition : ConditionBase
    {
        private TestNotSkippedConfiguration _configuration;

        public TestNotSkippedCondition(Guid instanceId, string instanceName, string providerName, TestNotSkippedConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name)
        {
            _configuration = configuration;
        }

        public override string Description => "The test was not skipped";
        public override string CondDefaultName => "TestNotSkipped";
        public override EventActionTypes SupportedDataTypes => EventActionTypes.Test;

        /// <summary>
        /// The condition is false when there is no data, when the data does not deserialize to a
        /// Test, or when the test was skipped. An unskipped test gives true.
        /// </summary>
        public override bool Check(FeatureProviderEventArgs args) =>
            args?.Data != null && args.Data.TryDeserialize(out Test test) && !test.Skipped;

        /// <summary>
        /// The as cast yields null for any other settings type, and the helper then logs an error
        /// and saves nothing.
        /// </summary>
        public override void SaveSettings(SettingsBase configuration) =>
            CliptestConditionSettings.Save((configuration as ProviderConfiguration)?.TestNotSkippedConfigurations, _configuration, Id, Name);
    }

    /// <summary>
    /// Holds while a cliptest runs at the configured workplace.
    /// </summary>
    public class CliptestRunningForWorkplaceCondition : ConditionBase
    {
        private CliptestRunningForWorkplaceConfiguration _configuration;

        public CliptestRunningForWorkplaceCondition(Guid instanceId, string instanceName, string providerName, CliptestRunningForWorkplaceConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name)
        {
            _configuration = configuration;
        }

        public override string Description => "A cliptest is running at the workplace";
        public override string CondDefaultName => "CliptestRunningForWorkplace";
        public override EventActionTypes SupportedDataTypes => EventActionTypes.All;

        /// <summary>
        /// The event arguments are ignored; this check differs from the emptytest one only in the
        /// TestType it asks about.
        /// </summary>
        public override bool Check(FeatureProviderEventArgs args) =>
            StaticProcessor.GetInstance().IsTestRunningForWorkplace(_configuration.Workplace, TestType.ClipTest);

        public override void SaveSettings(SettingsBase configuration) =>
            CliptestConditionSettings.Save((configuration as ProviderConfiguration)?.CliptestRunningForWorkplaceConfigurations, _configuration, Id, Name);
    }

    /// <summary>
    /// Holds while an emptytest runs at the configured workplace.
    /// </summary>
    public class EmptytestRunningForWorkplaceCondition : ConditionBase
    {
        private EmptytestRunningForWorkplaceConfiguration _configuration;

        public EmptytestRunningForWorkplaceCondition(Guid instanceId, string instanceName, string providerName, EmptytestRunningForWorkplaceConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name)
        {
            _configuration = configuration;
        }

        public override string Description => "An emptytest is running at the workplace";
        public override string CondDefaultName => "EmptytestRunningForWorkplace";
        public override EventActionTypes SupportedDataTypes => EventActionTypes.All;

        public override bool Check(FeatureProviderEventArgs args) =>
            StaticProcessor.GetInstance().IsTestRunningForWorkplace(_configuration.Workplace, TestType.EmptyTest);

        public override void SaveSettings(SettingsBase configuration) =>
            CliptestConditionSettings.Save((configuration as ProviderConfiguration)?.EmptytestRunningForWorkplaceConfigurations, _configuration, Id, Name);
    }

    internal static class CliptestConditionSettings
    {
        /// <summary>
        /// Unlike the actions, this helper has no view model to read from, so it stores the
        /// condition's own configuration object and stamps it with the condition's Id and Name.
        /// </summary>
        public static void Save<T>(List<T> configurations, T configuration, Guid id, string name) where T : IConditionConfiguration
        {
            // A null list means the settings were not a ProviderConfiguration. The error is
            // logged, and the list stays unchanged.
            if (configurations == null)
            {
                Logger.Log(LogLevels.Error, Define.BASE_SETTINGS_SAVE_CAST_ERROR, LogDestination.File);
                return;
            }
            // Removing every entry with the same Id before adding keeps one entry per condition;
            // the saved entry ends up last in the list.
            configurations.RemoveAll(c => c.Id == id);
            configuration.Id = id;
            configuration.Name = name;
            configurations.Add(configuration);
        }
    }
}
