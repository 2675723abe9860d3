/*
 * Holds the connection and behaviour settings for this interface, with each Setting attribute
 * giving its property's default. GetDefaults builds an instance in code, filling host, port,
 * credentials and both nested settings objects, the nested ones from the generic GetDefaults
 * helper.
 */
using System;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Interface.Ceres
{
    [Serializable]
    public class Settings : SettingsBase
    {
        [Setting("localhost")]
        public string Host { get; set; }

        [Setting(45150)]
        public int Port { get; set; }

        /// <summary>
        /// Idle timeout in seconds for the RPC connection; 900 matches the CreateRpcClient default.
        /// </summary>
        [Setting(900)]
        public int GrpcIdleTimeoutSeconds { get; set; }

        [Setting("")]
        public string User { get; set; }

        [Setting("", true)]
        public string Password { get; set; }

        [Setting(false)]
        public bool UseProgramNumber { get; set; }

        [Setting]
        public CriticalEventsFileSettings CriticalEventsFileSettings { get; set; }

        [Setting]
        public UnconfiguredClipsSettings UnconfiguredClipsSettings { get; set; }

        public Settings()
        {
        }

        /// <summary>
        /// Get the settings with default parameters
        /// </summary>
        /// <returns>The settings with default parameters</returns>
        public static Settings GetDefaults()
        {
            Settings settings = new()
            {
                Host = "localhost",
                Port = 45150,
                User = "",
                Password = "",
                CriticalEventsFileSettings = GetDefaults<CriticalEventsFileSettings>(out _),
                UnconfiguredClipsSettings = GetDefaults<UnconfiguredClipsSettings>(out _),
            };

            return settings;
        }
    } // end class
} // end namespace
