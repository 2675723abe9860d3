using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.Service.GUI.ViewModels;

public class ReceiversListSettingsViewModel : ViewModelBase
{
    private ObservableCollection<ReceiverSettingViewModel> _elements;
    private ReceiverSettingViewModel _selectedElement;
    private bool _hasDefaultValues;
    private ICommand _addReceiverCommand;
    private ICommand _deleteSelectedCommand;

    /// <summary>
    /// Gets the collection of receivers.
    /// </summary>
    /// <value>
    /// The receivers.
    /// </value>
    public ObservableCollection<ReceiverSettingViewModel> Elements
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _elements;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private set
        {
            // No change notification is raised here. The list is only replaced in the constructor,
            // and its contents change in place.
            if (value != _elements)
            {
                _elements = value;
            }
        }
    }

    /// <summary>
    /// Gets or sets the selected receiver.
    /// </summary>
    /// <value>
    /// The selected receiver.
    /// </value>
    public ReceiverSettingViewModel SelectedElement
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _selectedElement;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if ((object)value == _selectedElement)
            {
                return;
            }

            _selectedElement = value;
            RaisePropertyChanged(nameof(SelectedElement));
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance has default values.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance has default values; otherwise, <c>false</c>.
    /// </value>
    public bool HasDefaultValues
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _hasDefaultValues;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        set
        {
            if (value == (this).HasDefaultValues)
            {
                return;
            }

            _hasDefaultValues = value;
            RaisePropertyChanged(nameof(HasDefaultValues));
        }
    }

    /// <summary>
    /// Gets the add receiver command.
    /// </summary>
    /// <value>
    /// The add receiver command.
    /// </value>
    public ICommand AddReceiverCommand
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _addReceiverCommand;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private set => _addReceiverCommand = value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void NewReceiverExecute(object parameter)
    {
        Elements.Add(new ReceiverSettingViewModel(ReceiverSetting.GetDefaults()));
        // A count of 1 means the list was empty before this add, so the first receiver becomes
        // selected. Later adds keep the current selection.
        if (Elements.Count == 1)
        {
            SelectedElement = Elements.FirstOrDefault();
        }
        SettingsViewModel.SettingsChanged = true;
    }

    /// <summary>
    /// Gets the delete command.
    /// </summary>
    /// <value>
    /// The delete command.
    /// </value>
    public ICommand DeleteSelectedCommand
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        get => _deleteSelectedCommand;
        [MethodImpl(MethodImplOptions.NoInlining)]
        private set => _deleteSelectedCommand = value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void DeleteSelectedExecute(object parameter)
    {
        // The command parameter is removed, not SelectedElement. CanExecuteDeleteSelcted
        // guarantees the cast succeeds, and the modified flag is set whether or not the item was
        // in the list.
        Elements.Remove((ReceiverSettingViewModel)parameter);
        SettingsViewModel.SettingsChanged = true;
    }

    /// <summary>
    /// A null or non-receiver parameter, such as when nothing is selected, disables the delete
    /// command.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private bool CanExecuteDeleteSelcted(object parameter) => parameter is ReceiverSettingViewModel;

    /// <summary>
    /// Initializes a new instance of the <see cref="ReceiversListSettingsViewModel"/> class.
    /// </summary>
    /// <param name="receivers">The receivers.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ReceiversListSettingsViewModel(IEnumerable<ReceiverSetting> receivers)
    {
        // Update calls Clear and Add on Elements, so the collection must exist first.
        Elements = [];
        Update(receivers);
        AddReceiverCommand = new RelayCommand(NewReceiverExecute);
        DeleteSelectedCommand = new RelayCommand(DeleteSelectedExecute, CanExecuteDeleteSelcted);
    }

    /// <summary>
    /// Saves this instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public List<ReceiverSetting> Save()
    {
        // The result is a new list in display order, one entry per receiver view model.
        return Elements.Select(item => item.Save()).ToList();
    }

    /// <summary>
    /// Updates the specified receivers.
    /// </summary>
    /// <param name="receivers">The receivers.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update(IEnumerable<ReceiverSetting> receivers)
    {
        if (receivers == null)
        {
            return;
        }

        // Loading stored settings means the list no longer holds defaults. A null input returns
        // before this, so the flag, the list and the selection all stay as they were.
        HasDefaultValues = false;
        Elements.Clear();
        foreach (var receiver in receivers)
        {
            Elements.Add(new ReceiverSettingViewModel(receiver));
        }

        // An empty input leaves the selection null.
        SelectedElement = Elements.FirstOrDefault();
    }

    /// <summary>
    /// Initializes this instance.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static ReceiversListSettingsViewModel Initialize()
    {
        // The object initializer runs after the constructor, so HasDefaultValues ends up true even
        // though the constructor's call to Update sets it to false.
        return new ReceiversListSettingsViewModel(new List<ReceiverSetting>())
        {
            HasDefaultValues = true
        };
    }

    /// <summary>
    /// Stops the receivers.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void StopReceivers()
    {
        if (Elements != null)
        {
            foreach (var receiver in Elements)
            {
                // Null entries are skipped.
                receiver?.StopReceiver();
            }
        }
    }
}
