/*
 * Wraps a single ClipStatusViewModel as a bindable Clip property that notifies only when a
 * different value is assigned.
 */
#region

using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI.ViewModels.Test;

#endregion

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls;

public class GridClipViewModel : ViewModelBase {
    private ClipStatusViewModel _clip;

    public ClipStatusViewModel Clip {
        get => _clip;
        set {
            if (value == _clip) return;
            _clip = value;
            RaisePropertyChanged (nameof (Clip));
        }
    }
}
