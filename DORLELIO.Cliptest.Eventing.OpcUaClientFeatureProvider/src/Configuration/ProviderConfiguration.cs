using System.Collections.Generic;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.OpcUaClientFeatureProvider.Configuration
{
    /// <summary>
    /// This object encapsulates a plugin configuration object. This configuration is provided
    /// by users with which the provider is instructed to what to do.
    /// </summary>
    public class ProviderConfiguration : SettingsBase
    {
        /// <summary>
        /// Get/set the endpoint of the OPC UA server
        /// </summary>
        [Setting("opc://localhost:51515", false, null, null, false)]
        public string Endpoint { get; set; }

        /// <summary>
        /// Get/ set the username that should be used when connecting to the OPC UA server
        /// </summary>
        [Setting("", false, null, null, false)]
        public string User { get; set; }

        /// <summary>
        /// Get/ set the password that should be used when connecting to the OPC UA server
        /// </summary>
        [Setting("", true, null, null, false)]
        public string Passwd { get; set; }

        /// <summary>
        /// Get/set a list of all defined write value configurations
        /// </summary>
        [Setting]
        public List<WriteValueConfiguration> WriteValueConfigurations { get; set; }

        /// <summary>
        /// Get/set a list of all defined read value configurations
        /// </summary>
        [Setting]
        public List<ReadValueConfiguration> ReadValueConfigurations { get; set; }

        /// <summary>
        /// Get/set a list of all defined item changed configurations
        /// </summary>
        [Setting]
        public List<ItemChangedConfiguration> ItemChangedConfigurations { get; set; }

        /// <summary>
        /// Get/set a list of all defined item read configurations
        /// </summary>
        [Setting]
        public List<ItemReadConfiguration> ItemReadConfigurations { get; set; }

        /// <summary>
        /// Get/set a list of all defined reset configurations
        /// </summary>
        [Setting]
        public List<DefaultConfiguration> DefaultConfigurations { get; set; }

        /// <summary>
        /// Get/set a list of all defined condition configurations
        /// </summary>
        [Setting]
        public List<DefaultConfiguration> ConditionConfigurations { get; set; }


        /// <summary>
        /// Default constructor
        /// </summary>
        public ProviderConfiguration()
        {
            // Allocation
            WriteValueConfigurations= new List<WriteValueConfiguration>();
            // Every list starts empty rather than null, so code that enumerates or adds to a newly
            // built configuration needs no null check.
            ItemReadConfigurations= new List<ItemReadConfiguration>();
            DefaultConfigurations = new List<DefaultConfiguration>();
            // Each property gets its own list instance. Although DefaultConfigurations and
            // ConditionConfigurations share an element type, adding to one never changes the
            // other.
            ReadValueConfigurations= new List<ReadValueConfiguration>();
            ItemChangedConfigurations= new List<ItemChangedConfiguration>();
            // Keep this constructor allocating every list property. Any list added later and left
            // out here would start as null.
            ConditionConfigurations = new List<DefaultConfiguration>();
        }
    }
}
