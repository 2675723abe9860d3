/*
 * Editable view model for the clip status filter: the config constructor copies Led and State in,
 * and Save builds a fresh configuration from the current values, so the source object is never
 * kept or changed.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.Events.TestChangedConfiguration {
  public class TestChangedClipStatusFilterConfigurationViewModel : ConfigurationViewModelBase {
    private int _led;

    public int Led {
      get { return _led; }
      set {
        // Returning early on an equal value stops PropertyChanged from firing for writes that
        // change nothing.
        if (value == _led)
          return;

        _led = value;
        RaisePropertyChanged("Led");
      }
    }

    private ClipTestState _state;
    
    public ClipTestState State {
      get { return _state; }
      set {
        if (value == _state)
          return;

        _state = value;
        RaisePropertyChanged("State");
      }
    }

    public TestChangedClipStatusFilterConfigurationViewModel() {
    }

    /// <summary>
    /// Values go through the setters, so each one that differs from the default raises
    /// PropertyChanged; a null config throws NullReferenceException.
    /// </summary>
    public TestChangedClipStatusFilterConfigurationViewModel(TestChangedClipStatusFilterConfiguration config) : this() {
      Led = config.Led;
      State = config.State;
    }

    public TestChangedClipStatusFilterConfiguration Save() {
      return new TestChangedClipStatusFilterConfiguration() {
        Led = Led,
        State = State
      };
    }
  }
}
