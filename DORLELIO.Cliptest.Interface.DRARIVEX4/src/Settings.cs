// Written for the build: the interface settings of DRARIVEX4, missing from the first commit, from their callers
// (processor, workplace handler, settings view model) in the form of 034's Settings.
using System;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Interface.DRARIVEX4
{
    [Serializable]
    public class Settings : SettingsBase
    {
        [Setting(value: @"opc.tcp://[SERVER]:[PORT];[USERNAME];[PASSWORD]", markForConfiguration: true)]
        public string ConnectionString { get; set; }

        [Setting]
        public CriticalEventsFileSettings CriticalEventsFileSettings { get; set; }

        [Setting]
        public UnconfiguredClipsSettings UnconfiguredClipsSettings { get; set; }

        public Settings() : base() { }

        public static Settings GetDefaults()
        {
            return new Settings()
            {
                ConnectionString = @"opc.tcp://[SERVER]:[PORT];[USERNAME];[PASSWORD]",
                CriticalEventsFileSettings = GetDefaults<CriticalEventsFileSettings>(out _),
                UnconfiguredClipsSettings = GetDefaults<UnconfiguredClipsSettings>(out _),
            };
        }
    }
}
