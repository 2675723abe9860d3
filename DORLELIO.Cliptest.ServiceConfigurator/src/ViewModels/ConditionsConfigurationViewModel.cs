/*
 * Keeps the editable list of configured conditions, each built as a
 * ConditionConfigurationViewModel from the shared collection of configured feature providers.
 * Update rebuilds the list from stored ConditionConfiguration entries and selects the first. The
 * add command appends a new entry and selects it. The delete command removes the selected entry
 * and selects the last remaining one. Adding is allowed only while some provider offers a
 * condition, and deleting only while an entry is selected.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;

namespace DORLELIO.Cliptest.Service.GUI.ViewModels;

public partial class ConditionsConfigurationViewModel : ViewModelBase
{
    #region fields & properties

    private ICommand _addConditionCommand;
    public ICommand AddConditionCommand
    {
        get => _addConditionCommand;
        private set => _addConditionCommand = value;
    }

    /// <summary>
    /// The new entry gets the same provider collection instance, and selecting it lets the view
    /// show it for editing at once.
    /// </summary>
    private void AddConditionCommand_Executed(object sender)
    {
        var newCondition = new ConditionConfigurationViewModel(ConfiguredFeatureProviders);
        ConfiguredConditions.Add(newCondition);
        SelectedConfiguredCondition = newCondition;
    }

    private bool AddConditionCommand_CanExecute(object sender)
    {
        // A null provider list, or a provider whose Conditions is null or empty, counts as false,
        // so two providers with empty condition lists disable adding.
        return ConfiguredFeatureProviders?.Any(cfp => cfp.Conditions?.Any() == true) == true;
    }

    private ICommand _deleteSelectedConditionCommand;
    public ICommand DeleteSelectedConditionCommand
    {
        get => _deleteSelectedConditionCommand;
        private set => _deleteSelectedConditionCommand = value;
    }

    private void DeleteSelectedConditionCommand_Executed(object sender)
    {
        ConfiguredConditions.Remove(SelectedConfiguredCondition);

        // Yields null once the list is empty, which makes
        // DeleteSelectedConditionCommand_CanExecute return false.
        SelectedConfiguredCondition = ConfiguredConditions.LastOrDefault();
        // Marks the settings as changed; the add command does not set this flag.
        SettingsViewModel.SettingsChanged = true;
    }

    private bool DeleteSelectedConditionCommand_CanExecute(object sender)
    {
        return SelectedConfiguredCondition != null;
    }

    private ExtendedObservableCollection<FeatureProviderConfigurationViewModel> _configuredFeatureProviders;
    public ExtendedObservableCollection<FeatureProviderConfigurationViewModel> ConfiguredFeatureProviders
    {
        get => _configuredFeatureProviders;
        set
        {
            if (value == _configuredFeatureProviders) return;
            _configuredFeatureProviders = value;
            RaisePropertyChanged(nameof(ConfiguredFeatureProviders));
        }
    }

    private ExtendedObservableCollection<ConditionConfigurationViewModel> _configuredConditions;
    public ExtendedObservableCollection<ConditionConfigurationViewModel> ConfiguredConditions
    {
        get => _configuredConditions;
        set
        {
            if (value == _configuredConditions) return;
            _configuredConditions = value;
            RaisePropertyChanged(nameof(ConfiguredConditions));
        }
    }

    private ConditionConfigurationViewModel _selectedConfiguredCondition;
    public ConditionConfigurationViewModel SelectedConfiguredCondition
    {
        get => _selectedConfiguredCondition;
        set
        {
            if (value == _selectedConfiguredCondition) return;
            _selectedConfiguredCondition = value;
            RaisePropertyChanged(nameof(SelectedConfiguredCondition));
        }
    }

    #endregion fields & properties

    #region constructors

    /// <summary>
    /// The condition list starts empty, and the provider collection is kept by reference and handed
    /// to every entry created later.
    /// </summary>
    public ConditionsConfigurationViewModel(ExtendedObservableCollection<FeatureProviderConfigurationViewModel> configuredFeatureProviders) : this()
    {
        ConfiguredFeatureProviders = configuredFeatureProviders;
        ConfiguredConditions = new ExtendedObservableCollection<ConditionConfigurationViewModel>();
    }

    #endregion constructors

    #region methods
    /// <summary>
    /// Clearing first makes a repeated call replace the list rather than append to it; empty input
    /// leaves the selection null.
    /// </summary>
    public void Update(IEnumerable<ConditionConfiguration> conditionConfigurations)
    {
        ConfiguredConditions.Clear();
        ConfiguredConditions.AddRange(conditionConfigurations.Select(conditionConfiguration =>
            new ConditionConfigurationViewModel(ConfiguredFeatureProviders, conditionConfiguration)));
        SelectedConfiguredCondition = ConfiguredConditions.FirstOrDefault();
    }

    #endregion methods
}
