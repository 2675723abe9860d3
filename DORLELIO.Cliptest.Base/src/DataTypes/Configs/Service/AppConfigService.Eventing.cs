using System;
using System.Collections.Generic;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Base.DataTypes.Configs.Service
{
    public partial class AppConfigService
    {
        /// <summary>
        /// Configured eventing provider instances and the links of their events to actions.
        /// </summary>
        [Setting]
        public List<FeatureProviderConfiguration> FeatureProviderConfigurations { get; set; } = new List<FeatureProviderConfiguration>();

        [Setting]
        public List<EventActionLinkConfiguration> EventActionLinkConfigurations { get; set; } = new List<EventActionLinkConfiguration>();
    }

    /// <summary>
    /// An eventing provider instance: the factory it is made by, its instance id and name.
    /// </summary>
    public partial class FeatureProviderConfiguration : SettingsBase
    {
        [Setting]
        public Guid FeatureProviderId { get; set; }
        [Setting]
        public Guid InstanceId { get; set; }
        [Setting]
        public string InstanceName { get; set; }
    }

    /// <summary>
    /// An event of one provider instance linked to an action of another, with its conditions.
    /// </summary>
    public partial class EventActionLinkConfiguration : SettingsBase
    {
        [Setting]
        public Guid EventProviderId { get; set; }
        [Setting]
        public Guid EventId { get; set; }
        [Setting]
        public Guid ActionProviderId { get; set; }
        [Setting]
        public Guid ActionId { get; set; }
        [Setting(true)]
        public bool IsEnabled { get; set; } = true;
        [Setting]
        public List<ConditionConfiguration> Conditions { get; set; } = new List<ConditionConfiguration>();
    }

    /// <summary>
    /// A condition of a provider instance that must hold before a linked action runs.
    /// </summary>
    public partial class ConditionConfiguration : SettingsBase
    {
        [Setting]
        public Guid ProviderId { get; set; }
        [Setting]
        public Guid ConditionId { get; set; }
    }
}
