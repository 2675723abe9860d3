/*
 * Holds the layout of one dashboard grid column: visibility, width, a numeric range filter, a
 * pattern filter, position and sort state. Setters ignore a value equal to the current one, and
 * Save copies everything into a GridLayoutColumnSetting.
 */
#region

using System.Windows.Controls;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

#endregion

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels.Operators.DashboardControls;

public partial class GridLayoutColumnViewModel : ViewModelBase {
    private bool _isVisible;
    private DataGridLength _width;
    private int _filterMin;
    private int _filterMax;
    private string _filterPattern;
    private int _index;
    private int _sortIndex;
    private bool _isSortedDescending;
    private DashboardGridColumn _name;

    public bool IsVisible {
        get {
            return _isVisible;
        }
        set {
            if (value == _isVisible) return;
            _isVisible = value;
            RaisePropertyChanged (nameof (IsVisible));
        }
    }

    public DataGridLength Width {
        get {
            return _width;
        }
        set {
            if (value == _width)
                return;
            _width = value;
            RaisePropertyChanged (nameof (Width));
        }
    }

    public int FilterMin {
        get {
            return _filterMin;
        }
        set {
            if (value == _filterMin) return; _filterMin = value; RaisePropertyChanged (nameof (FilterMin));
        }
    }

    public int FilterMax {
        get {
            return _filterMax;
        }
        set {
            if (value == _filterMax)
                return;
            _filterMax = value;
            RaisePropertyChanged (nameof (FilterMax));
        }
    }

    public string FilterPattern {
        get {
            return _filterPattern;
        }
        set {
            if (value == _filterPattern)
                return;
            _filterPattern = value;
            RaisePropertyChanged (nameof (FilterPattern));
        }
    }

    public int Index {
        get {
            return _index;
        }
        set {
            // A negative position is silently ignored: setting -1 while Index is 3 leaves it at 3
            // and raises no notification.
            if (value < 0 || value == _index) return;
            _index = value;
            RaisePropertyChanged (nameof (Index));
        }
    }

    public int SortIndex {
        get {
            return _sortIndex;
        }
        set {
            if (value == _sortIndex)
                return;
            // Unlike most setters here, this one stores the value without raising a change
            // notification, and IsSortedDescending below does the same, so bindings only see the
            // new value when they read it again.
            _sortIndex = value;
        }
    }

    public bool IsSortedDescending {
        get {
            return _isSortedDescending;
        }
        set {
            if (value == _isSortedDescending)
                return;
            _isSortedDescending = value;
        }
    }

    public DashboardGridColumn Name {
        get {
            return _name;
        }
        set {
            if (value == _name)
                return;
            _name = value;
            RaisePropertyChanged (nameof (Name));
        }
    }

    public GridLayoutColumnSetting Save () {
        // Width.Value keeps only the number and drops the unit type of the DataGridLength, so a
        // star width of 2 and a pixel width of 2 are both saved as 2.
        return new GridLayoutColumnSetting {
            IsSortedDescending = IsSortedDescending, Name = Name, FilterPattern = FilterPattern, SortIndex = SortIndex, Index = Index, Width = Width.Value, IsVisible = IsVisible, FilterMin = FilterMin, FilterMax = FilterMax
        };
    }
}
