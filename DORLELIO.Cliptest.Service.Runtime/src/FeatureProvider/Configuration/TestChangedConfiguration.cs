/*
 * Holds the settings for a test-changed capability: an identity, name, test type, status and
 * result, workplace, a name/value filter pair, an execution delay in seconds and a list of clip
 * status filters, exposed through SettingsBase and ICapabilityConfiguration.
 */
using System;
using System.Collections.Generic;
using DORLELIO.Library.Settings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Eventing.Interfaces;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
  /// <summary>
  /// Configuration for the test changed event.
  /// </summary>
  public class TestChangedConfiguration : SettingsBase, ICapabilityConfiguration
  {
    [Setting] public Guid Id { get; set; }
    [Setting] public string Name { get; set; }
    [Setting(-1)] public EventingTestType TestType { get; set; }
    [Setting(4)] public EventingTestStatus TestStatus { get; set; }
    [Setting(-1)] public EventingTestResult TestResult { get; set; }
    [Setting] public string Workplace { get; set; }
    [Setting] public string FilterName { get; set; }
    [Setting] public string FilterValue { get; set; }
    [Setting(5)] public int SecondsExecutionDelay { get; set; }

    /// <summary>
    /// The element type is qualified through Events, so it resolves to a different type from this
    /// class despite sharing the TestChangedConfiguration name.
    /// </summary>
    [Setting]
    public List<Events.TestChangedConfiguration.TestChangedClipStatusFilterConfiguration> ClipStatusFilters { get; set; }
  }
}
