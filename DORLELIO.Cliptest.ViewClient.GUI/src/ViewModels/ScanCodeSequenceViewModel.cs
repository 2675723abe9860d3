using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

/// <summary>
/// Scan Codes ViewModel.
/// </summary>
public partial class ScanCodeSequenceViewModel : ViewModelBase
{
    private ExtendedObservableCollection<ScanCodeConfigurationViewModel> scanCodeConfigurations;

    /// <summary>
    /// Gets or sets the scan code configurations.
    /// </summary>
    public ExtendedObservableCollection<ScanCodeConfigurationViewModel> ScanCodeConfigurations
    {
        get => scanCodeConfigurations;
        set
        {
            if (value == scanCodeConfigurations)
                return;
            scanCodeConfigurations = value;
            RaisePropertyChanged();
        }
    }

    private ScanCodeConfigurationViewModel selectedScanCodeConfiguration;

    /// <summary>
    /// Gets or sets the selected scan code.
    /// </summary>
    public ScanCodeConfigurationViewModel SelectedScanCodeConfiguration
    {
        get => selectedScanCodeConfiguration;
        set
        {
            if (value == selectedScanCodeConfiguration)
                return;
            selectedScanCodeConfiguration = value;
            RaisePropertyChanged();
        }
    }

    private bool hasDefaultValues;

    /// <summary>
    /// Gets or sets a value indicating whether the sequence has default values.
    /// </summary>
    public bool HasDefaultValues
    {
        get => hasDefaultValues;
        set
        {
            // The value is always stored, but PropertyChanged is raised only when it actually
            // differs.
            var hasChanged = value != hasDefaultValues;
            hasDefaultValues = value;
            if (hasChanged)
                RaisePropertyChanged();
        }
    }



    private ScanCodeSequenceTypes sequenceType;

    /// <summary>
    /// Gets or sets the sequence type.
    /// </summary>
    public ScanCodeSequenceTypes SequenceType
    {
        get => sequenceType;
        set
        {
            if (value == sequenceType)
                return;
            sequenceType = value;
            RaisePropertyChanged();
        }
    }
    private string name;

    /// <summary>
    /// Gets or sets the sequence Name.
    /// </summary>
    public string Name
    {
        get => name;
        set
        {
            if (value == name)
                return;
            name = value;
            RaisePropertyChanged();
        }
    }

    private Guid sequenceId;

    /// <summary>
    /// Gets or sets the Id of the sequence.
    /// </summary>
    public Guid SequenceId
    {
        get => sequenceId;
        set
        {
            if (value == sequenceId)
                return;
            sequenceId = value;
            RaisePropertyChanged();
        }
    }

    private bool enforceSequence;

    /// <summary>
    /// Gets or sets a bool indicating if scancodes must be sent in the correct sequence.
    /// </summary>
    public bool EnforceSequence
    {
        get => enforceSequence;
        set
        {
            var hasChanged = value != enforceSequence;
            enforceSequence = value;
            if (hasChanged)
            {
                RaisePropertyChanged();
            }
        }
    }

    /// <inheritdoc />
    public ICommand AddScanCodeConfiguration { get; private set; }

    private void ExecuteAddScanCodeConfiguration(object _)
    {
        // The new entry's index is the current count, which places it after the last entry. It
        // becomes the selection so the user can edit it straight away.
        SelectedScanCodeConfiguration = new ScanCodeConfigurationViewModel(new ScannerMessageSetting(ScanCodeConfigurations.Count, ScannerMessageType.Any));
        ScanCodeConfigurations.Add(SelectedScanCodeConfiguration);
    }

    /// <summary>
    /// Adding is always allowed, including when the list is empty.
    /// </summary>
    private bool CanExecuteAddScanCodeConfiguration(object _) => true;

    #region RemoveScanCodeConfiguration

    /// <inheritdoc />
    public ICommand RemoveScanCodeConfiguration { get; private set; }

    private void ExecuteRemoveScanCodeConfiguration(object _)
    {
        ScanCodeConfigurations.Remove(SelectedScanCodeConfiguration);
        // The selection is cleared after removal. This disables Remove and both Move commands
        // until another entry is chosen.
        SelectedScanCodeConfiguration = null;
    }

    private bool CanExecuteRemoveScanCodeConfiguration(object _) => SelectedScanCodeConfiguration != null;


    #endregion
    /// <inheritdoc />
    public ICommand MoveScanCodeConfigurationUpCommand { get; private set; }

    private void ExecuteMoveScanCodeConfigurationUp(object _)
    {
        var index = ScanCodeConfigurations.IndexOf(SelectedScanCodeConfiguration);
        // CanExecuteMoveScanCodeConfigurationUp allows this only when the index is above 0, so
        // index - 1 is never negative.
        ScanCodeConfigurations.Move(index, index - 1);
    }

    /// <summary>
    /// IndexOf returns -1 for an item not in the list, so a selection that is not in the list also
    /// keeps this command disabled.
    /// </summary>
    private bool CanExecuteMoveScanCodeConfigurationUp(object _) => SelectedScanCodeConfiguration != null && ScanCodeConfigurations.IndexOf(SelectedScanCodeConfiguration) > 0;

    /// <inheritdoc />
    public ICommand MoveScanCodeConfigurationDownCommand { get; private set; }

    private void ExecuteMoveScanCodeConfigurationDown(object _)
    {
        var index = ScanCodeConfigurations.IndexOf(SelectedScanCodeConfiguration);
        // CanExecuteMoveScanCodeConfigurationDown allows this only when the entry is not last, so
        // index + 1 stays within the list.
        ScanCodeConfigurations.Move(index, index + 1);
    }

    private bool CanExecuteMoveScanCodeConfigurationDown(object _) => SelectedScanCodeConfiguration != null && ScanCodeConfigurations.IndexOf(SelectedScanCodeConfiguration) < ScanCodeConfigurations.Count - 1;

    #region help methods

    /// <summary>
    /// Initializes a new instance of the <see cref="ScanCodeSequenceViewModel"/> class.
    /// </summary>
    /// <param name="name">The name of the sequence.</param>
    /// <param name="sequenceType">The type of the sequence.</param>
    /// <param name="sequenceId">The Id of the sequence.</param>
    /// <param name="settings">The scanner message settings of the sequence.</param>
    /// <param name="enforceOrder">Indicates if scancodes must be sent in the correct sequence.</param>
    public ScanCodeSequenceViewModel(string name,
        ScanCodeSequenceTypes sequenceType,
        Guid sequenceId,
        IEnumerable<ScannerMessageSetting> settings,
        bool enforceOrder) : this()
    {
        Name = name;
        SequenceType = sequenceType;
        SequenceId = sequenceId;
        EnforceSequence = enforceOrder;
        // Update runs last, after the name, type, id and order flag are set. It fills the list
        // from settings, sorted by Index.
        Update(settings);
    }

    /// <summary>
    /// Each command is paired with its CanExecute check, which guards its index arithmetic.
    /// </summary>
    private void InitializeCommands()
    {
        MoveScanCodeConfigurationUpCommand = new RelayCommand(ExecuteMoveScanCodeConfigurationUp, CanExecuteMoveScanCodeConfigurationUp);
        MoveScanCodeConfigurationDownCommand = new RelayCommand(ExecuteMoveScanCodeConfigurationDown, CanExecuteMoveScanCodeConfigurationDown);
        RemoveScanCodeConfiguration = new RelayCommand(ExecuteRemoveScanCodeConfiguration, CanExecuteRemoveScanCodeConfiguration);
        AddScanCodeConfiguration = new RelayCommand(ExecuteAddScanCodeConfiguration, CanExecuteAddScanCodeConfiguration);
    }

    /// <summary>
    /// Updates the ViewModel with new data.
    /// </summary>
    public void Update(IEnumerable<ScannerMessageSetting> settings)
    {
        ScanCodeConfigurations.Clear();
        // Entries are ordered by their saved Index, so the list shows them in their stored order.
        // Clear runs first, so Update replaces the content rather than appending to it.
        ScanCodeConfigurations.AddRange(settings.OrderBy(sms => sms.Index).Select(sms => new ScanCodeConfigurationViewModel(sms)));
    }

    /// <summary>
    /// Saves the current settings.
    /// </summary>
    /// <returns>The scanner message settings of the sequence.</returns>
    public IEnumerable<ScannerMessageSetting> Save(int offset)
    {
        List<ScannerMessageSetting> configurations = new List<ScannerMessageSetting>();
        for (int i = 0; i < ScanCodeConfigurations.Count; i++)
        {
            var scanCodeConfiguration = ScanCodeConfigurations[i];
            // The message type is converted to ScannerMessageType by its name. If no member of
            // that name exists, TryParse fails and the default ScannerMessageType value is stored.
            Enum.TryParse(scanCodeConfiguration.MessageType.ToString(), out ScannerMessageType messageType);
            // Index is the position in the displayed list plus offset. For example, offset 10 with
            // three entries gives 10, 11 and 12, so the caller can place several sequences one
            // after another. Each entry gets the sequence's EnforceSequence, name, id and
            // required-for flags, because the sequence itself is not saved as its own object.
            configurations.Add(new ScannerMessageSetting
            {
                Id = scanCodeConfiguration.Id,
                MessageType = messageType,
                MatchPattern = scanCodeConfiguration.MatchPattern,
                ReplacePattern = scanCodeConfiguration.Prefix,
                TransformPattern = scanCodeConfiguration.TransformPattern,
                Separator = scanCodeConfiguration.Separator,
                RequiredForCliptest = SequenceType == ScanCodeSequenceTypes.Cliptest,
                RequiredForEmptytest = SequenceType == ScanCodeSequenceTypes.Emptytest,
                ForceScan = scanCodeConfiguration.ForceScan,
                Index = i + offset,
                Comment = scanCodeConfiguration.Comment,
                SequenceName = Name,
                SequenceId = SequenceId.ToString(),
                EnforceSequence = EnforceSequence,//The sequence property is not used but set on the individual message objects since it is just easier to move all scan matching to the message processor
            });
        }
        // Only test sequences are checked. TrueForAll is true for an empty list, so a test
        // sequence with no entries also logs this error. The list is returned either way.
        if (configurations.TrueForAll(c=>!c.ForceScan) && (SequenceType == ScanCodeSequenceTypes.Cliptest || SequenceType == ScanCodeSequenceTypes.Emptytest))
        {
            Logger.Log(Base.DataTypes.Enums.LogLevels.Error, "ForceScan for all the scan codes in sequence " // if a sequence does not have a ScanCode that is added to the sendqueue always, it will never be sent.
                        + Name + " is set to false, sequence will not be saved.");
        }
        return configurations;

    }

    #endregion






}
