/*
 * Settings record for resetting a counter, holding an Id, a Name, a Workplace and a CounterType,
 * each marked with [Setting].
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;
using System;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class ResetCounterConfiguration : SettingsBase, ICapabilityConfiguration
    {
        #region Properties
        /// <summary>
        /// Id of this configuration
        /// </summary>
        [Setting]
        public Guid Id { get; set; }

        /// <summary>
        /// Name of this configuration
        /// </summary>
        [Setting("")]
        public string Name { get; set; }

        [Setting("")]
        public string Workplace { get; set; }

        /// <summary>
        /// The attribute argument is a plain integer rather than a named CounterType member.
        /// ResetCounterConfigurationViewModel exposes this value as CounterContextType.
        /// </summary>
        [Setting(2)]
        public CounterType CounterType { get; set; }

        #endregion //Properties
    }
}
