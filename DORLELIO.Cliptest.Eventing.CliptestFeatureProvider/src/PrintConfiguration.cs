/*
 * Settings record for a print capability with Id, Name, Workplace and PrinterEvent, each marked
 * with [Setting].
 */
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;
using System;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class PrintConfiguration : SettingsBase, ICapabilityConfiguration
    {
        #region Properties
        /// <summary>
        /// Id of this printout
        /// </summary>
        [Setting]
        public Guid Id { get; set; }

        /// <summary>
        /// Name of this printout
        /// </summary>
        [Setting("")]
        public string Name { get; set; }

        [Setting("")]
        public string Workplace { get; set; }

        /// <summary>
        /// Holds a PrinterEventing object serialized to text. PrintConfigurationViewModel.Save
        /// writes it, and its Update parses it back, using built-in values when the text is empty
        /// or cannot be deserialized.
        /// </summary>
        [Setting("")]
        public string PrinterEvent { get; set; }

        #endregion //Properties
    }
}
