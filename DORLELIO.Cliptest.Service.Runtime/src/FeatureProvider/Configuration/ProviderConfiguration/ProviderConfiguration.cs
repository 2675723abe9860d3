/*
 * Top-level provider settings, with one list per kind of event or action configuration, each
 * exposed as a property marked with SettingAttribute. The class only holds data, and nothing here
 * creates the lists, so each property stays unset until the settings framework or a caller assigns
 * it.
 */
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Library.Settings;
using System.Collections.Generic;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration.ProviderConfiguration {
    public class ProviderConfiguration: SettingsBase {
        [SettingAttribute]
        public List<ClipReceivedConfiguration> ClipReceivedConfigurations { get; set; }

        [SettingAttribute]
        public List<ImportMasterDataConfiguration> ImportMasterDataConfigurations { get; set; }

        [SettingAttribute]
        public List<StartEmptyTestConfiguration> StartEmptyTestConfigurations { get; set; }

        [SettingAttribute]
        public List<StartClipTestConfiguration> StartClipTestConfigurations { get; set; }

        [SettingAttribute]
        public List<ScanReceivedConfiguration> ScanReceivedConfigurations { get; set; }

        [SettingAttribute]
        public List<HandleScanConfiguration> HandleScanConfigurations { get; set; }

        [SettingAttribute]
        public List<TestChangedConfiguration> TestChangedConfigurations { get; set; }

        [SettingAttribute]
        public List<StopTestConfiguration> StopTestConfigurations { get; set; }

        [SettingAttribute]
        public List<ShowMessageConfiguration> ShowMessageConfigurations { get; set; }

        [SettingAttribute]
        public List<HideMessageConfiguration> HideMessageConfigurations { get; set; }

        [SettingAttribute]
        public List<PrintConfiguration> PrintConfigurations { get; set; }

        [SettingAttribute]
        public List<ResetCounterConfiguration> ResetCounterConfigurations { get; set; }

        /// <summary>
        /// DefaultConfigurations and DefaultConditionConfigurations below use the same element type
        /// but are separate settings, so an entry must go in the list that matches its role.
        /// </summary>
        [SettingAttribute]
        public List<DefaultConfiguration> DefaultConfigurations { get; set; }

        [SettingAttribute]
        public List<TestRunningForBoardConfiguration> TestRunningForBoardConfigurations { get; set; }

        [SettingAttribute]
        public List<TestNotSkippedConfiguration> TestNotSkippedConfigurations { get; set; }

        [SettingAttribute]
        public List<ChangeClipStatusConfiguration> ChangeClipStatusConfigurations { get; set; }

        /// <summary>
        /// This is the second list of DefaultConfiguration entries, kept apart from
        /// DefaultConfigurations, so code reading the provider setup must choose the list it needs.
        /// </summary>
        [SettingAttribute]
        public List<DefaultConfiguration> DefaultConditionConfigurations { get; set; }
    }
}
