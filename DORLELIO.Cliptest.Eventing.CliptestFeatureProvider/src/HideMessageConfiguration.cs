/*
 * Settings record with an Id, a Name and a Workplace, each marked with [Setting];
 * HideMessageConfigurationViewModel copies Workplace to and from it.
 */
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;
using System;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class HideMessageConfiguration : SettingsBase, ICapabilityConfiguration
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

        /// <summary>
        /// Workplace is the only property the view model reads or writes.
        /// </summary>
        [Setting("")]
        public string Workplace { get; set; }
        #endregion //Properties
    }
}
