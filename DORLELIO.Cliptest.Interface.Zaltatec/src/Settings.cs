/*
 * Serializable interface settings for the Zaltatec workplace. They hold folders for the module
 * list, reports and board information, and switches for reporting, board type and routing
 * transmitters. They also cover kit validation and empty-test handling, plus nested PFT workflow
 * settings. GetDefaults builds an instance whose values match those given in the Setting
 * attributes for every property it sets, and fills PftWorkflowSettings from that type's own
 * GetDefaults.
 */
using System;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Interface.ZALTATEC.PftWorkflow;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Interface.ZALTATEC
{
    [Serializable]
    public class Settings : SettingsBase
    {
        [Setting("C:\\Temp\\Zaltatec", false)]
        public string PathToModulelist { get; set; }

        [Setting("C:\\Temp\\Zaltatec", false)]
        public string PathForReport { get; set; }

        [Setting("C:\\Temp\\Zaltatec", false)]
        public string PathForBoardInformation { get; set; }

        [Setting(false, false)]
        public bool EnableReporting { get; set; }

        /// <summary>
        /// Defaults to true here, and GetDefaults sets it to true as well.
        /// </summary>
        [Setting(true, false)]
        public bool CountEmptytestsOnly { get; set; }

        [Setting("", false)]
        public string ProjectName { get; set; }

        [Setting(false, false)]
        public bool EnableBoardTypeValidation { get; set; }

        [Setting(false, false)]
        public bool EnableRoutingTransmitters { get; set; }

        [Setting(false, false)]
        public bool TolerateUnconfiguredClips { get; set; }

        /// <summary>
        /// Its EnablePftWorkflow flag decides whether ZaltatecWorkplaceHandler creates a workflow
        /// at all.
        /// </summary>
        [Setting]
        public PftWorkflowSettings PftWorkflowSettings { get; set; }

        /// <summary>
        /// When set, ZaltatecWorkplaceHandler creates a KitValidator and makes every ready-to-start
        /// event go through the kit scans before the test may start.
        /// </summary>
        [Setting(false, false)]
        public bool EnableKitValidation { get; set; }

        /// <summary>
        /// Read line by line. Each line holds an order number followed by comma-separated kits, and
        /// each kit is either a value or name:value.
        /// </summary>
        [Setting("C:\\Temp\\ZaltatecCliptestKits.csv", false)]
        public string PathToKitMappingFile { get; set; }

        [Setting(false, false)]
        public bool NoEmptytestIfCliptestFailed { get; set; }

        public Settings()
        {
        }

        public static Settings GetDefaults()
        {
            return new Settings
            {
                PathToModulelist = "C:\\Temp\\Zaltatec",
                PathForReport = "C:\\Temp\\Zaltatec",
                PathForBoardInformation = "C:\\Temp\\Zaltatec",
                EnableReporting = false,
                CountEmptytestsOnly = true,
                EnableBoardTypeValidation = false,
                EnableRoutingTransmitters = false,
                PftWorkflowSettings = PftWorkflowSettings.GetDefaults(),
                PathToKitMappingFile = "C:\\Temp\\ZaltatecCliptestKits.csv",
                EnableKitValidation = false,
                NoEmptytestIfCliptestFailed = false,
                TolerateUnconfiguredClips = false
            };
        }
    }
}
