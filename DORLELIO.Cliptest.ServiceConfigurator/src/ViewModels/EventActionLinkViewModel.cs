/*
 * Holds the user's choices for one link between an event and an action, each taken from a
 * configured feature provider, and raises a property-changed notification whenever a choice
 * changes. Choosing the action provider also chooses an action: the first one whose supported data
 * types share a flag with the link's event data type. The event data type is fixed at construction
 * and must be set before any action provider is selected, because that filter reads it.
 */
using System.Linq;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Eventing;

namespace DORLELIO.Cliptest.Service.GUI.ViewModels;

public class EventActionLinkViewModel : EventingViewModelBase
{
    private EventActionTypes _eventDataType;
    private ExtendedObservableCollection<FeatureProviderConfigurationViewModel> _configuredFeatureProviders;
    private FeatureProviderConfigurationViewModel _selectedActionFeatureProvider;
    private ActionViewModel _selectedAction;
    private FeatureProviderConfigurationViewModel _selectedEventFeatureProvider;
    private EventViewModel _selectedEvent;
    private bool _isEnabled;

    public EventActionTypes EventDataType
    {
        get => _eventDataType;
        // Private and without notification, so only the constructor sets it.
        private set => _eventDataType = value;
    }

    public ExtendedObservableCollection<FeatureProviderConfigurationViewModel> ConfiguredFeatureProviders
    {
        get => _configuredFeatureProviders;
        set
        {
            if (value == _configuredFeatureProviders)
                return;
            _configuredFeatureProviders = value;
            RaisePropertyChanged(nameof(ConfiguredFeatureProviders));
        }
    }

    public FeatureProviderConfigurationViewModel SelectedActionFeatureProvider
    {
        get => _selectedActionFeatureProvider;
        set
        {
            // Reselecting the same provider returns here, so an action the user picked by hand is
            // not reset to the first match.
            if (value == _selectedActionFeatureProvider)
                return;
            _selectedActionFeatureProvider = value;
            RaisePropertyChanged(nameof(SelectedActionFeatureProvider));
            // An action matches when the bitwise AND is nonzero, e.g. supported 0b011 with event
            // type 0b010 gives 0b010. A null provider, null action list or no match sets the
            // action to null.
            SelectedAction = SelectedActionFeatureProvider?.Actions?.FirstOrDefault(a => (a.SupportedDataTypes & EventDataType) != 0);
        }
    }

    public ActionViewModel SelectedAction
    {
        get => _selectedAction;
        set
        {
            if (value == _selectedAction)
                return;
            _selectedAction = value;
            RaisePropertyChanged(nameof(SelectedAction));
        }
    }

    public FeatureProviderConfigurationViewModel SelectedEventFeatureProvider
    {
        get => _selectedEventFeatureProvider;
        set
        {
            if (value == _selectedEventFeatureProvider)
                return;
            _selectedEventFeatureProvider = value;
            RaisePropertyChanged(nameof(SelectedEventFeatureProvider));
        }
    }

    public EventViewModel SelectedEvent
    {
        get => _selectedEvent;
        set
        {
            if (value == _selectedEvent)
                return;
            _selectedEvent = value;
            RaisePropertyChanged(nameof(SelectedEvent));
        }
    }

    public bool IsEnabled
    {
        get => _isEnabled;
        set
        {
            if (value == _isEnabled)
                return;
            _isEnabled = value;
            RaisePropertyChanged(nameof(IsEnabled));
        }
    }

    public EventActionLinkViewModel(ExtendedObservableCollection<FeatureProviderConfigurationViewModel> configuredFeatureProviders, EventActionTypes eventDataType)
    {
        ConfiguredFeatureProviders = configuredFeatureProviders;
        IsEnabled = true;
        // Must come before the next line, whose filter and the setter's action filter both read
        // EventDataType.
        EventDataType = eventDataType;
        // Picks the first provider offering any compatible action, or null if none does.
        SelectedActionFeatureProvider = ConfiguredFeatureProviders.FirstOrDefault(a => a.Actions.Any(a => (a.SupportedDataTypes & EventDataType) != 0));
    }
}
