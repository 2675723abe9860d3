using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.DataAccess;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels;

/// <summary>
/// Extended page which handles all complex logic for the configuration page for module management.
/// </summary>
public class ModuleManagementViewModel : PageViewModelBase
{
    #region Fields

    private ExtendedObservableCollection<ModuleViewModel> _modules;
    private ModuleViewModel? _selectedModule;
    private MasterDataViewModel _currentMasterData;
    private bool _errorOccured;
    private bool _hintAvailable;

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets or sets the current view models determining the configuration page for module management.
    /// </summary>
    public ExtendedObservableCollection<ModuleViewModel> Modules
    {
        get => _modules;
        set
        {
            if (value != _modules)
            {
                if (value is not null)
                {
                    // The new collection is subscribed before the old one is released; every item
                    // added through either collection gets its ValidationRequested handler
                    // attached and is validated on arrival.
                    value.CollectionChanged += _modules_CollectionChanged;
                }

                if (_modules is not null)
                {
                    // Without this unsubscription the replaced collection would keep this page
                    // alive and keep triggering validation.
                    _modules.CollectionChanged -= _modules_CollectionChanged;
                }

                _modules = value;
                RaisePropertyChanged(nameof(Modules));
            }
        }
    }

    /// <summary>
    /// Gets or sets the currently selected module.
    /// </summary>
    public ModuleViewModel? SelectedModule
    {
        get => _selectedModule;
        set
        {
            if (value != _selectedModule)
            {
                _selectedModule = value;
                RaisePropertyChanged(nameof(SelectedModule));
            }
        }
    }

    /// <summary>
    /// Gets or sets the master data which holds the modules of this page.
    /// </summary>
    public MasterDataViewModel CurrentMasterData
    {
        get => _currentMasterData;
        set
        {
            if (value != _currentMasterData)
            {
                _currentMasterData = value;
                RaisePropertyChanged(nameof(CurrentMasterData));
            }
        }
    }

    /// <summary>
    /// Gets or sets the current error state of the page, indicating if any error has occured.
    /// </summary>
    public bool ErrorOccured
    {
        get => _errorOccured;
        set
        {
            if (value != _errorOccured)
            {
                _errorOccured = value;
                RaisePropertyChanged(nameof(ErrorOccured));
            }
        }
    }

    /// <summary>
    /// Gets or sets the current hint availability state of the page, indicating if any hint is available.
    /// </summary>
    public bool HintAvailable
    {
        get => _hintAvailable;
        set
        {
            if (value != _hintAvailable)
            {
                _hintAvailable = value;
                RaisePropertyChanged(nameof(HintAvailable));
            }
        }
    }

    /// <summary>
    /// Is triggered when this view model requests the user to save manually.
    /// </summary>
    public event EventHandler SaveRequested;

    /// <summary>
    /// Raises the SaveRequested event.
    /// </summary>
    private void RaiseSaveRequested() => SaveRequested?.Invoke(this, EventArgs.Empty);

    /// <summary>
    /// Gets the command which applies all modules to the master data and requests saving.
    /// </summary>
    public ICommand SaveCommand { get; private set; }

    /// <summary>
    /// Gets the command which reloads all modules after the user confirmed discarding the changes.
    /// </summary>
    public ICommand LoadCommand { get; private set; }

    /// <summary>
    /// Gets the command which adds a new module.
    /// </summary>
    public ICommand AddModuleCommand { get; private set; }

    /// <summary>
    /// Gets the command which deletes the current module.
    /// </summary>
    public ICommand DeleteModuleCommand { get; private set; }

    #endregion

    #region Construction & Destruction

    /// <summary>
    /// Initializes a new instance of the ModuleManagementViewModel class.
    /// </summary>
    public ModuleManagementViewModel() => this.InitializeCommands();

    /// <summary>
    /// Disposes the ModuleManagementViewModel instance.
    /// </summary>
    /// <param name="disposing">Determines if managed objects should be disposed from this instace as well, or unmanaged only.</param>
    protected override void Dispose(bool disposing)
    {
        // The flag guards against running this cleanup twice and is shared with the base classes.
        if (!this._disposed)
        {
            // Dispose managed objects
            if (disposing)
            {
                // Unregister event listeners
                Communication.ResponseReceived -= this.Communication_ResponseReceived;
                Communication.ExceptionOccured -= this.Communication_ExceptionOccured;
                Communication.DataChanged -= this.Communication_DataChanged;

                // Clearing raises CollectionChanged, which unhooks ValidationRequested from every
                // module before the collection is dropped.
                if (this.Modules is not null)
                {
                    this.Modules.Clear();
                    // Setting null through the property also unsubscribes this page from the
                    // collection's CollectionChanged event.
                    this.Modules = null;
                }
            }

            // Set dispose state, which is also used by base classes, so we dont need to dispose some things twice!
            this._disposed = true;
        }
    }

    /// <summary>
    /// Initializes all commands of the view.
    /// </summary>
    private void InitializeCommands()
    {
        this.SaveCommand = new RelayCommand(this.Save, this.CanSave);
        this.LoadCommand = new RelayCommand(this.Load, this.CanLoad);
        this.DeleteModuleCommand = new RelayCommand(this.DeleteModule, this.CanDeleteModule);
        this.AddModuleCommand = new RelayCommand(this.AddModule, this.CanAddModule);
    }

    /// <summary>
    /// Reloads all data from the master data and resets the local data.
    /// </summary>
    public async void Update()
    {
        // Show progress indicator
        this.ShowProgressDialog(Properties.Resources.DialogsProgressTitleLoadingMasterdata, Properties.Resources.DialogsProgressMessageLoadingMasterdata);

        // Clear all current items to reduce memory usage
        this.Modules.Clear();
        // Notifications are suspended before the bulk add, so per-item CollectionChanged handling
        // is not triggered during AddRange here; the explicit ValidateItems call below covers all
        // loaded items instead.
        this.Modules.SuspendCollectionChangeNotification();

        // Load all data from master data
        var tmp = this.CurrentMasterData.Modules.GroupBy(m => m.Number);
        var localItems = new System.Collections.Concurrent.ConcurrentBag<ModuleViewModel>();
        // Each group holds all master data entries sharing one Number, so every ModuleViewModel is
        // built from exactly one number; the bag collects them from parallel threads, which makes
        // the resulting order unspecified.
        System.Threading.Tasks.Parallel.ForEach(tmp, (group) =>
        {
            localItems.Add(new ModuleViewModel(group, this.CurrentMasterData));
        });
        // The range is added in bag order, not master data order, so the displayed module order
        // may differ between reloads.
        this.Modules.AddRange(localItems);

        // Validate items right now
        this.ValidateItems(this.Modules);

        // Close the progress dialog
        this.CloseCurrentProgressDialog();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Handles the CollectionChanged event from the internal ObservableCollection which holds all current ViewModels.
    /// </summary>
    /// <param name="sender">Sender of the event.</param>
    /// <param name="e">Event arguments.</param>
    private void _modules_CollectionChanged(object? sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // Remove events from old items
        if (e.OldItems is not null)
        {
            // Unregister from items
            foreach (var obj in e.OldItems)
            {
                ((ModuleViewModel)obj).ValidationRequested -= this.Module_ValidationRequested;
            }
        }

        // Add listener to instances from new items
        if (e.NewItems is not null)
        {
            // The whole collection is validated here, so the duplicate check compares the new
            // items with the rest of the collection.
            foreach (var obj in e.NewItems)
            {
                var s = (ModuleViewModel)obj;
                s.ValidationRequested += this.Module_ValidationRequested;
            }

            this.ValidateItems(this.Modules);
        }
    }

    /// <summary>
    /// Handles the ValidationRequested event from all ModuleViewModels in the collection, which is present when input validation is needed.
    /// </summary>
    /// <param name="sender">Sender of the event.</param>
    /// <param name="e">Event arguments.</param>
    private void Module_ValidationRequested(object? sender, EventArgs e) => this.ValidateItems(this.Modules);

    /// <summary>
    /// Validates the input of all given items.
    /// </summary>
    /// <param name="modules">Module items to validate the input from.</param>
    public void ValidateItems(IEnumerable<ModuleViewModel> modules)
    {
        // Reset the state of all items
        foreach (var m in modules)
        {
            // All flags and messages are reset first, because each later check only sets errors
            // and never clears them.
            m.ErrorOccured = false;
            m.ErrorMessage = string.Empty;
            m.HintAvailable = false;
            m.HintMessage = string.Empty;
        }

        // Check for default names
        foreach (var m in modules.Where((m) => m.Number == Properties.Resources.ModulesDefaultModuleNumber))
        {
            m.ErrorOccured = true;
            m.ErrorMessage = Properties.Resources.ModulesErrorNumberDefault;
        }

        // Check for unique names
        foreach (var g in modules.GroupBy(m => m.Number).Where((g) => g.Count() > 1))
        {
            foreach (var m in g)
            {
                m.ErrorOccured = true;
                m.ErrorMessage = Properties.Resources.ModulesErrorNumberUnique;
            }
        }

        // Check for items, which contains inner errors
        foreach (var m in modules.Where((m) => m.Data.Any((d) => d.ErrorOccured)))
        {
            m.ErrorOccured = true;
            m.ErrorMessage = Properties.Resources.ModulesErrorInnerErrors;
        }

        // Check for items, which contains inner hints
        foreach (var m in modules.Where((m) => m.Data.Any((d) => d.HintAvailable)))
        {
            m.HintAvailable = true;
            m.HintMessage = Properties.Resources.ModulesHintInnerHints;
        }

        // Check for items without any module data
        foreach (var m in modules.Where((m) => !m.Data.Any()))
        {
            m.ErrorOccured = true;
            m.ErrorMessage = Properties.Resources.ModulesErrorNoItems;
        }

        // Set final error state
        this.ErrorOccured = this.Modules.Any((m) => m.ErrorOccured);
        this.HintAvailable = this.Modules.Any((m) => m.HintAvailable);
    }

    /// <summary>
    /// Handles the ExceptionOccured event from the current communication instance, which is part of the base class.
    /// </summary>
    /// <param name="sender">Sender of the event.</param>
    /// <param name="e">Event arguments.</param>
    private async void Communication_ExceptionOccured(object? sender, Base.Events.ExceptionOccuredEventArgs e)
    {
        try
        {
            // Close progress dialogs
            await this.CloseCurrentProgressDialog();

            // Only load and save failures are reported to the user; other process actions are
            // ignored after the dialog has been closed.
            switch (e.ProcessAction)
            {
                case Base.DataTypes.Enums.ProcessActions.LoadAllMastersFailed:
                case Base.DataTypes.Enums.ProcessActions.SaveFailed:
                    this.HandleException(e.Exception);
                    break;
            }
        }
        catch (Exception ex)
        {
            // Exceptions are caught and logged here because this is an async void event handler,
            // where an escaping exception would not reach the caller.
            Base.Misc.Logger.Log(Base.DataTypes.Enums.LogLevels.Error, ex);
        }
    }

    /// <summary>
    /// Logs the given exception and shows it to the user.
    /// </summary>
    /// <param name="ex">Exception to handle.</param>
    private void HandleException(Exception ex)
    {
        Base.Misc.Logger.Log(Base.DataTypes.Enums.LogLevels.Error, ex.Message, ex);

        // Close all dialogs before, to make sure only one dialog is shown
        Base.GUI.Dialogs.DialogManager.CloseAllDialogs();
        this.ShowMessageDialog(Properties.Resources.CommunicationExceptionTitle, ex.Message);
    }

    /// <summary>
    /// Handles the DataChanged event from the current communication instance, which is part of the base class.
    /// </summary>
    /// <param name="sender">Sender of the event.</param>
    /// <param name="e">Event arguments.</param>
    private async void Communication_DataChanged(object? sender, ClientCallbackEventArgs e)
    {
    }

    /// <summary>
    /// Handles the ResponseReceived event from the current communication instance, which is part of the base class.
    /// </summary>
    /// <param name="sender">Sender of the event.</param>
    /// <param name="e">Event arguments.</param>
    private async void Communication_ResponseReceived(object? sender, DataExchangeEventArgs e)
    {
    }

    /// <summary>
    /// Callback method which is called after the user accepted the changes has been discarded, while the view contains changes not saved to the master.
    /// </summary>
    /// <param name="obj">ConfirmDialogViewModel instance with dialog information.</param>
    private void DiscardChangesDialogCallback(ConfirmDialogViewModel obj) => this.Update();

    #endregion

    #region Command Implementations

    /// <summary>
    /// Gets a value whether the Save command can be executed.
    /// </summary>
    /// <param name="o">Parameter of this command.</param>
    /// <returns>True, if no error has occured.</returns>
    private bool CanSave(object? o) => !this.ErrorOccured;

    /// <summary>
    /// Applies all modules to the current master data and requests saving.
    /// </summary>
    /// <param name="o">Parameter of this command.</param>
    private async void Save(object? o)
    {
        // The master data must be updated before the save request is raised, so listeners save the
        // current page contents.
        this.ApplyModulesToMasterData();
        this.RaiseSaveRequested();
    }

    /// <summary>
    /// Replaces the modules of the current master data by the modules of this page.
    /// </summary>
    private async void ApplyModulesToMasterData()
    {
        // The master data modules are fully replaced; modules deleted on this page disappear from
        // the master data only here.
        this.CurrentMasterData.Modules.Clear();
        // Each page module expands into its stored entries, which is the inverse of the grouping
        // by Number done in Update.
        this.CurrentMasterData.Modules.AddRange(this.Modules.SelectMany(m => m.Save()));
    }

    /// <summary>
    /// Gets a value whether the Load command can be executed.
    /// </summary>
    /// <param name="o">Parameter of this command.</param>
    /// <returns>Always true.</returns>
    private bool CanLoad(object? o) => true;

    /// <summary>
    /// Asks the user to discard all current changes and reloads all data afterwards.
    /// </summary>
    /// <param name="o">Parameter of this command.</param>
    private async void Load(object? o)
    {
        // Reloading happens only from the dialog callback, after the user confirmed discarding the
        // changes.
        this.ShowMessageDialog(Properties.Resources.ModulesDiscardChangesTitle, Properties.Resources.ModulesDiscardChangesMessage, this.DiscardChangesDialogCallback, null, Base.GUI.Dialogs.DialogSettings.CancelButton);
    }

    /// <summary>
    /// Gets a value whether the AddModule command can be executed.
    /// </summary>
    /// <param name="o">Parameter of this command.</param>
    /// <returns>Always true.</returns>
    private bool CanAddModule(object? o) => true;

    /// <summary>
    /// Adds a new module.
    /// </summary>
    /// <param name="o">Parameter of this command.</param>
    private void AddModule(object? o)
    {
        var n = new ModuleViewModel(this.CurrentMasterData);
        this.Modules.Add(n);
        // Selecting the new module enables the delete command for it.
        this.SelectedModule = n;
        // Raising Number again notifies bindings of the initial number right after the module is
        // shown.
        n.RaisePropertyChanged(nameof(ModuleViewModel.Number));
    }

    /// <summary>
    /// Gets a value whether the DeleteModule command can be executed.
    /// </summary>
    /// <param name="o">Parameter of this command.</param>
    /// <returns>True, if a module has been selected.</returns>
    private bool CanDeleteModule(object? o) => this.SelectedModule is not null;

    /// <summary>
    /// Deletes the currently selected module.
    /// </summary>
    /// <param name="o">Parameter of this command.</param>
    private void DeleteModule(object? o)
    {
        // CanDeleteModule guarantees a selection when invoked through the command; a direct call
        // without one would pass null on.
        ModuleViewModel m = this.SelectedModule;

        // Removing the module first raises CollectionChanged, which detaches the validation
        // handler before the module is disposed.
        this.Modules.Remove(m);

        m.Dispose();
    }

    #endregion
}
