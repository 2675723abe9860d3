/*
 * Holds the OPC UA interface configuration as properties marked with Setting attributes, on top of
 * SettingsBase. GetDefaults builds a fresh instance with the bracketed connection template, the
 * critical event file defaults from the base GetDefaults<T> and no group members.
 */
using System;
using System.Collections.Generic;
using DORLELIO.Library.Settings;
using Config = DORLELIO.Cliptest.Base.DataTypes.Configs;

namespace DORLELIO.Cliptest.Interface.NonJIT.OpcUA {
    [Serializable]
    public class Settings : SettingsBase {
        #region Properties
        /// <summary>
        /// Endpoint URL, user name and password share one semicolon-separated string, and the
        /// bracketed fields name what each part holds.
        /// </summary>
        [Setting(value:@"opc.tcp://[SERVER]:[PORT]/DORLELIO/UA/Opc/Server;[USERNAME];[PASSWORD]", markForConfiguration:true)]
        public string ConnectionString { get; set; }

        [Setting()]
        public Config.CriticalEventsFileSettings CriticalEventsFileSettings { get; set; }

        [Setting]
        public List<GroupMemberSettings> GroupMembers { get; set; } = new List<GroupMemberSettings>();

        [Setting(value: false, isPassword: false)]
        public bool UseProgramNumber { get; set; }

        [Setting(value: false, isPassword: false)]
        public bool SimulateCommunication { get; set; }
        #endregion

        #region Constructor
        public Settings() : base() { }

        /// <summary>
        /// The two bool flags are not set here, so they keep the C# default of false.
        /// </summary>
        public static Settings GetDefaults() {
            return new Settings() {
                ConnectionString = @"opc.tcp://[SERVER]:[PORT]/DORLELIO/UA/Opc/Server;[USERNAME];[PASSWORD]",
                CriticalEventsFileSettings = GetDefaults<Config.CriticalEventsFileSettings>(out _),
                GroupMembers = new List<GroupMemberSettings>()
            };
        }
        #endregion
    }
}
