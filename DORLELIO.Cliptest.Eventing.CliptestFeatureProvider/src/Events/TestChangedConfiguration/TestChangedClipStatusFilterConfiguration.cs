/*
 * Settings class carrying two Setting-tagged values, an LED number and a clip test state, with an
 * empty constructor leaving both at defaults.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.Events.TestChangedConfiguration {
  public class TestChangedClipStatusFilterConfiguration : SettingsBase {  
    [Setting]
    public int Led { get; set; }

    [Setting]
    public ClipTestState State { get; set; }
    
    public TestChangedClipStatusFilterConfiguration() {
    }
  }
}
