/*
 * Backs a settings page listing print processor mappings. Update wraps each stored mapping in a
 * PrintProcessorMappingViewModel row, the add and delete commands edit that list and SelectedItem,
 * and Save turns the rows back into mapping records. Each add or confirmed delete sets the shared
 * SettingsViewModel.SettingsChanged flag. Dispose disposes every row and then empties the list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Dialogs;
using DORLELIO.Cliptest.Base.GUI.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Service.GUI.Properties;

namespace DORLELIO.Cliptest.Service.GUI.ViewModels;

public partial class PrintProcessorMappingListViewModel : PageViewModelBase
{
    private ObservableCollection<PrintProcessorMappingViewModel> _mappings;

    private PrintProcessorMappingViewModel _selectedItem;

    public ObservableCollection<PrintProcessorMappingViewModel> Mappings
    {
        get => _mappings;
        set
        {
            // Assigning the same collection instance again returns early, so bindings get no
            // redundant change notification.
            if (ReferenceEquals(value, _mappings))
            {
                return;
            }

            _mappings = value;
            RaisePropertyChanged(nameof(Mappings));
        }
    }

    public PrintProcessorMappingViewModel SelectedItem
    {
        get => _selectedItem;
        set
        {
            if (ReferenceEquals(value, _selectedItem))
            {
                return;
            }

            _selectedItem = value;
            RaisePropertyChanged(nameof(SelectedItem));
        }
    }

    #region Commands

    public ICommand AddPrintProcessorMappingCommand { get; private set; }

    private void ExecuteAddPrintProcessorMapping(object a)
    {
        PrintProcessorMappingViewModel item = new();
        Mappings.Add(item);
        // Selecting the new row right away also enables the delete command, whose CanExecute only
        // checks SelectedItem.
        SelectedItem = item;
        SettingsViewModel.SettingsChanged = true;
    }

    private bool CanExecuteAddPrintProcessorMapping(object a)
    {
        return true;
    }

    public ICommand DeletePrintProcessorMappingCommand { get; private set; }

    private async void ExecuteDeletePrintProcessorMapping(object a)
    {
        // The removal runs in the dialog callback and reads SelectedItem when the callback fires,
        // not when the command was clicked.
        DialogManager.ShowDialog<ConfirmDialogViewModel>(
            new()
            {
                Title = Resources.SettingsPrintProcessorMappingDeleteTitle,
                Message = Resources.SettingsPrintProcessorMappingDeleteMessage,
                CancelButtonEnabled = true
            },
            MainWindow,
            result =>
            {
                Mappings.Remove(SelectedItem);
                // Clearing the selection makes the delete command's CanExecute return false until
                // another row is picked.
                SelectedItem = null;
                SettingsViewModel.SettingsChanged = true;
            },
            null,
            DialogSize.Small);
    }

    private bool CanExecuteDeletePrintProcessorMapping(object a)
    {
        return SelectedItem is not null;
    }

    #endregion
    #region Constructors

    public PrintProcessorMappingListViewModel(IEnumerable<PrintProcessorMapping> mappings)
        : this()
    {
        Update(mappings);
    }

    #endregion

    #region Methods

    public void Update(IEnumerable<PrintProcessorMapping> mappings)
    {
        // Rows are removed one at a time, so each raises its own removal notification; the old
        // rows are not disposed here.
        while (Mappings.Count > 0)
        {
            Mappings.RemoveAt(0);
        }

        foreach (PrintProcessorMapping mapping in mappings)
        {
            // For example, updating two existing rows with three records gives two removals
            // followed by three additions.
            Mappings.Add(new(mapping));
        }
    }

    public List<PrintProcessorMapping> Save()
    {
        List<PrintProcessorMapping> retVal = new();
        foreach (PrintProcessorMappingViewModel mapping in Mappings)
        {
            try
            {
                // A row whose Save throws is logged and left out, so three rows with one failing
                // return a list of two.
                retVal.Add(mapping.Save());
            }
            catch (System.Exception e)
            {
                Logger.Log(LogLevels.Error, e);
            }
        }

        return retVal;

    }

    #endregion

    #region IDisposable

    protected override void Dispose(bool disposing)
    {
        if (_disposed)
        {
            return;
        }

        if (disposing && Mappings != null)
        {
            // The loop iterates over a ToList snapshot, so the live collection is not enumerated
            // while rows are disposed.
            foreach (PrintProcessorMappingViewModel mapping in Mappings.ToList())
            {
                mapping.Dispose();
            }

            while (Mappings.Count > 0)
            {
                Mappings.RemoveAt(0);
            }
        }

        // This is set even when disposing is false, so any later call returns at the first check.
        _disposed = true;
    }

    #endregion
}
