/*
 * Holds the state of a clip exchange page: a clip list, the selected clip, a description and a
 * ClipFromMasterData flag. Each setter stores a new value and calls the base RaisePropertyChanged
 * with the property name only when the value differs from the stored one.
 */
using System.Collections.ObjectModel;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels;

public class ClipExchangeViewModelBase : PageViewModelBase
{
    private Clip _selectedClip;
    private ObservableCollection<Clip> _clips;
    private string _description;
    private bool _clipFromMasterData;

    /// <summary>
    /// Compares by reference, so assigning a different Clip object with equal content still raises
    /// a change, while assigning the same instance does not.
    /// </summary>
    public Clip SelectedClip { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => _selectedClip; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { if (!ReferenceEquals(_selectedClip, value)) { _selectedClip = value; base.RaisePropertyChanged(nameof(SelectedClip)); } } }
    /// <summary>
    /// Only replacing the whole collection passes through this check; adding or removing items
    /// inside it never reaches this setter.
    /// </summary>
    public ObservableCollection<Clip> Clips { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => _clips; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { if (value != _clips) { _clips = value; base.RaisePropertyChanged(nameof(Clips)); } } }
    /// <summary>
    /// String != compares contents, so assigning an equal string raises nothing.
    /// </summary>
    public string Description { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => _description; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { if (_description != value) { _description = value; base.RaisePropertyChanged(nameof(Description)); } } }
    public bool ClipFromMasterData { [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] get => _clipFromMasterData; [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)] set { if (_clipFromMasterData != value) { _clipFromMasterData = value; base.RaisePropertyChanged(nameof(ClipFromMasterData)); } } }

    public ClipExchangeViewModelBase()
    {
    }

    [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ClipExchangeViewModelBase(string description, ObservableCollection<Clip> clips, bool clipFromMasterData)
    {
        // Arguments go through the setters, and fresh fields are null, null and false, so a null
        // list, a null description or false raises no change.
        Clips = clips;
        Description = description;
        ClipFromMasterData = clipFromMasterData;
    }
}
