/*
 * Holds the interface settings: production line and capacity identifiers, a service connection
 * template, MES reporting switches, print conditions and the nested printing settings. GetDefaults
 * builds them through SettingsBase and then fills in the print conditions and the printing
 * section.
 */
using System.Windows;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Interface.AlbeRel
{
    [System.Serializable]
    public class Settings : SettingsBase
    {
        [Setting("", false)] public string IdProductionLine { get; set; }

        [Setting("BAS41", false)] public string IdProductionCapacity { get; set; }

        [Setting("net.tcp://[SERVER]:[PORT]/BECWCFService/", false)]
        public string ConnectionString { get; set; }

        [Setting(true)] public bool SendFailureDataToMES { get; set; }

        [Setting(false)] public bool UseProductNumber { get; set; }

        [Setting(false)] public bool CombineTestResultForMESReport { get; set; }

        [Setting] public TestReportConditions PrintConditions { get; set; }

        [Setting] public PrintingSettings PrintingSettings { get; set; }

        public static Settings GetDefaults()
        {
            var result = GetDefaults<Settings>(out var ex);

            if (ex != null)
            {
                Logger.Log(LogLevels.Fatal, ex);
            }

            // Set every time after loading, so these three flags replace whatever the base
            // defaults gave.
            result.PrintConditions = TestReportConditions.CapacityResultOK | TestReportConditions.CapacityResultFail |
                                     TestReportConditions.IndexReached;
            // Replaced with a fresh PrintingSettings default, which brings its six seeded nodes
            // when none were stored.
            result.PrintingSettings = PrintingSettings.GetDefaults();
            
            return result;
        }
    }
}
