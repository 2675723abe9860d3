/*
 * Root settings object for the feature provider, holding one Setting-tagged list per configuration
 * type. The constructor gives every property its own new empty list, so a freshly constructed
 * instance can be enumerated or appended to without null checks.
 */
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.Actions.ExecuteScanConfiguration;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.Actions.WriteFileConfiguration;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.Events.TestChangedConfiguration;
using DORLELIO.Library.Settings;
using System.Collections.Generic;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.ProviderConfiguration {
  public class ProviderConfiguration : SettingsBase {

    /// <summary>
    /// Each list has a public setter, so callers can replace a whole list, not only add or remove
    /// items.
    /// </summary>
    [Setting]
    public List<ClipReceivedConfiguration> ClipReceivedConfigurations { get; set; }

    [Setting]
    public List<ImportMasterDataConfiguration> ImportMasterDataConfigurations { get; set; }

    [Setting]
    public List<StartEmptyTestConfiguration> StartEmptyTestConfigurations { get; set; }

    [Setting]
    public List<StartClipTestConfiguration> StartClipTestConfigurations { get; set; }

    [Setting]
    public List<ScanReceivedConfiguration> ScanReceivedConfigurations { get; set; }

    /// <summary>
    /// Holds ExecuteScanConfiguration items although the property is named HandleScan; renaming it
    /// changes a public member that other code may refer to by name.
    /// </summary>
    [Setting]
    public List<ExecuteScanConfiguration> HandleScanConfigurations { get; set; }

    [Setting]
    public List<WriteFileConfiguration> WriteFileConfigurations { get; set; }

    [Setting]
    public List<TestChangedConfiguration> TestChangedConfigurations { get; set; }

    [Setting]
    public List<StopTestConfiguration> StopTestConfigurations { get; set; }

    [Setting]
    public List<ShowMessageConfiguration> ShowMessageConfigurations { get; set; }

    /// <summary>
    /// Element type SendHttpMessageConfiguration is distinct from the HttpMessageConfiguration
    /// items held further down.
    /// </summary>
    [Setting]
    public List<SendHttpMessageConfiguration> SendHttpMessageConfigurations { get; set; }

    [Setting]
    public List<HideMessageConfiguration> HideMessageConfigurations { get; set; }

    [Setting]
    public List<AddNoteConfiguration> AddNoteConfigurations { get; set; }

    [Setting]
    public List<PrintConfiguration> PrintConfigurations { get; set; }

    [Setting]
    public List<ResetCounterConfiguration> ResetCounterConfigurations { get; set; }

    /// <summary>
    /// Same element type as DefaultConditionConfigurations, but the constructor creates a separate
    /// list for each, so items added to one do not appear in the other.
    /// </summary>
    [Setting]
    public List<DefaultConfiguration> DefaultConfigurations { get; set; }

    [Setting]
    public List<TestRunningForBoardConfiguration> TestRunningForBoardConfigurations { get; set; }

    [Setting]
    public List<CliptestRunningForWorkplaceConfiguration> CliptestRunningForWorkplaceConfigurations { get; set; }

    [Setting]
    public List<EmptytestRunningForWorkplaceConfiguration> EmptytestRunningForWorkplaceConfigurations { get; set; }

    [Setting]
    public List<TestNotSkippedConfiguration> TestNotSkippedConfigurations { get; set; }

    [Setting]
    public List<ChangeClipStatusConfiguration> ChangeClipStatusConfigurations { get; set; }

    /// <summary>
    /// Second list of DefaultConfiguration, kept apart from DefaultConfigurations under its own
    /// property.
    /// </summary>
    [Setting]
    public List<DefaultConfiguration> DefaultConditionConfigurations { get; set; }
    
    [Setting]
    public List<HttpMessageConfiguration> HttpMessageConfigurations { get; set; }

    /// <summary>
    /// Assignment order differs from declaration order and does not matter; a property added to the
    /// class without a matching line here stays null.
    /// </summary>
    public ProviderConfiguration() {
      DefaultConfigurations = new List<DefaultConfiguration>();
      ClipReceivedConfigurations = new List<ClipReceivedConfiguration>();
      ImportMasterDataConfigurations = new List<ImportMasterDataConfiguration>();
      StartEmptyTestConfigurations = new List<StartEmptyTestConfiguration>();
      StartClipTestConfigurations = new List<StartClipTestConfiguration>();
      ScanReceivedConfigurations = new List<ScanReceivedConfiguration>();
      TestChangedConfigurations = new List<TestChangedConfiguration>();
      StopTestConfigurations = new List<StopTestConfiguration>();
      ShowMessageConfigurations = new List<ShowMessageConfiguration>();
      SendHttpMessageConfigurations = new List<SendHttpMessageConfiguration>();
      HideMessageConfigurations = new List<HideMessageConfiguration>();
      AddNoteConfigurations = new List<AddNoteConfiguration>();
      PrintConfigurations = new List<PrintConfiguration>();
      ResetCounterConfigurations = new List<ResetCounterConfiguration>();
      DefaultConditionConfigurations = new List<DefaultConfiguration>();
      TestRunningForBoardConfigurations = new List<TestRunningForBoardConfiguration>();
      CliptestRunningForWorkplaceConfigurations = new List<CliptestRunningForWorkplaceConfiguration>();
      EmptytestRunningForWorkplaceConfigurations = new List<EmptytestRunningForWorkplaceConfiguration>();
      TestNotSkippedConfigurations = new List<TestNotSkippedConfiguration>();
      HandleScanConfigurations = new List<ExecuteScanConfiguration>();
      ChangeClipStatusConfigurations = new List<ChangeClipStatusConfiguration>();
      WriteFileConfigurations = new List<WriteFileConfiguration>();
      HttpMessageConfigurations = new List<HttpMessageConfiguration>();
    }
  }
}
