/*
 * Settings for the R2D2 interface: the critical events file configuration and a switch that
 * simulates registerLabelET instead of calling it.
 */
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Library.Settings;
using System;

namespace DORLELIO.Cliptest.Interface.R2D2
{
    [Serializable]
    public class Settings : SettingsBase
    {
        [Setting]
        public CriticalEventsFileSettings CriticalEventsFileSettings { get; set; }

        [Setting(false)]
        public bool SimulationEnabled { get; set; }

        public Settings() : base() { }

        /// <summary>
        /// Uses the library defaults for the critical events file and turns simulation off; any
        /// exception reported through ex is discarded.
        /// </summary>
        public static Settings GetDefaults()
        {
            Exception ex;

            return new Settings()
            {
                CriticalEventsFileSettings = GetDefaults<CriticalEventsFileSettings>(out ex),
                SimulationEnabled = false,
            };
        }
    }
}
