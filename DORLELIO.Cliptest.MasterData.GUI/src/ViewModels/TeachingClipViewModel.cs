/*
 * Holds the values of one teaching clip entry: an integer LED, a ForceTest flag and the strings
 * Address, KSKType, Board, X and Y. Each setter stores a new value and calls the base
 * RaisePropertyChanged with the property's name only when the value differs, using value
 * comparison for the int, the bool and the strings. No validation is done, so any int, including
 * negative ones, and any string, including null or empty, is accepted as given.
 */
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels;

public class TeachingClipViewModel : ViewModelBase
{
    private int _led;
    private string _address;
    private bool _forceTest;
    private string _kskType;
    private string _board;
    private string _x;
    private string _y;

    /// <summary>
    /// A fresh instance starts with LED at 0, so setting 0 raises nothing, while setting 5 and then
    /// 5 again raises exactly once.
    /// </summary>
    public int LED { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => _led; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { if (_led != value) { _led = value; base.RaisePropertyChanged(nameof(LED)); } } }
    public string Address { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => _address; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { if (_address != value) { _address = value; base.RaisePropertyChanged(nameof(Address)); } } }
    public bool ForceTest { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => _forceTest; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { if (_forceTest != value) { _forceTest = value; base.RaisePropertyChanged(nameof(ForceTest)); } } }
    public string KSKType { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => _kskType; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { if (_kskType != value) { _kskType = value; base.RaisePropertyChanged(nameof(KSKType)); } } }
    public string Board { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => _board; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { if (_board != value) { _board = value; base.RaisePropertyChanged(nameof(Board)); } } }
    /// <summary>
    /// X and Y stay plain strings; nothing here parses or range-checks them, and setting an equal
    /// string raises no change.
    /// </summary>
    public string X { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => _x; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { if (_x != value) { _x = value; base.RaisePropertyChanged(nameof(X)); } } }
    public string Y { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => _y; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { if (_y != value) { _y = value; base.RaisePropertyChanged(nameof(Y)); } } }

    /// <summary>
    /// Nothing is assigned here, so every property keeps its default (LED 0, ForceTest false, all
    /// strings null) and construction raises no change.
    /// </summary>
    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public TeachingClipViewModel()
    {
    }
}
