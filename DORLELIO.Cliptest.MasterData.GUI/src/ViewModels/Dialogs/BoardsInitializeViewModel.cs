/*
 * Pairs one Board with a selection flag for a dialog list. Each real change to either property
 * raises PropertyChanged and sets the shared SettingsViewModel.SettingsChanged flag.
 */
using System;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels.Dialogs;

/// <summary>BoardsInitialize ViewModel.</summary>
public class BoardsInitializeViewModel : ViewModelBase
{
    private Boolean isSelected;
    private Board board;
    
    /// <summary>Gets the Name.</summary>
    public String Name => Value?.Title;

    /// <summary>Gets or sets a value indicating whether IsSelected.</summary>
    public Boolean IsSelected
    {
        get => isSelected;
        set
        {
            if (value == isSelected) 
                return;
            
            isSelected = value;
            RaisePropertyChanged(nameof(IsSelected));
            SettingsViewModel.SettingsChanged = true;
        }
    }

    public Board Value
    {
        get => board;
        set
        {
            // Assigning a value that compares equal to the current one raises no notification and
            // leaves the changed flag untouched.
            if (value == board) 
                return;

            board = value;
            RaisePropertyChanged(nameof(Value));
            SettingsViewModel.SettingsChanged = true;
        }
    }
}
