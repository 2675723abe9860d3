using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Service.GUI.Localization;
using DORLELIO.Library.FontAwesome.WPF;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace DORLELIO.Cliptest.Service.GUI.ViewModels
{
    /// <summary>
    /// Represents a <see cref="EventBase"/> for configuration
    /// </summary>
    public class EventViewModel : CapabilityViewModel
    {
        #region Field

        private EventActionLinkViewModel _selectedActionLink;
        private EventBase _featureProviderEvent;

        private ICommand _addCommand;
        private ICommand _deleteSelectedCommand;

        #endregion Field

        #region Propertis

        /// <summary>
        /// The <see cref="FontAwesomeIcon"/> associated with this type.
        /// </summary>
        public static FontAwesomeIcon Icon => FontAwesomeIcon.Bolt;

        /// <summary>
        /// The string-based type for this capability.
        /// </summary>
        public static string CapabilityType => LocalizeManager.Instance.Text_Eventing_CapabilityTypeEvent;

        /// <summary>
        /// The <see cref="EventActionLinkViewModel"/> for the user to configure.
        /// </summary>
        public EventActionLinkViewModel SelectedActionLink
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _selectedActionLink;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Skips the notification when the same link is assigned again.
                if (value == _selectedActionLink)
                    return;

                _selectedActionLink = value;

                RaisePropertyChanged(nameof(SelectedActionLink));
            }
        }

        /// <inheritdoc/>
        public sealed override CapabilityBase Capability
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _featureProviderEvent;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The comparison runs against the stored field before the cast, and a value that
                // is not an EventBase is stored as null, which FeatureProviderEvent and
                // EventDataType then read.
                if (value == _featureProviderEvent)
                    return;

                _featureProviderEvent = value as EventBase;

                RaisePropertyChanged(nameof(Capability));
            }
        }

        /// <summary>
        /// The type of <see cref="EventActionTypes"/> the feature provider provides.
        /// </summary>
        public EventActionTypes EventDataType
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => FeatureProviderEvent.EventDataType;
        }

        /// <inheritdoc/>
        public override int? Count
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => ActionLinks.Count;
        }

        /// <summary>
        /// The command to add an instance of the event.
        /// </summary>
        public ICommand AddCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _addCommand;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => _addCommand = value;
        }

        /// <summary>
        /// The command to remove an instance of the event.
        /// </summary>
        public ICommand DeleteSelectedCommand
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => _deleteSelectedCommand;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set => _deleteSelectedCommand = value;
        }

        /// <summary>
        /// The <see cref="EventBase"/> that is currently being configured.
        /// </summary>
        public EventBase FeatureProviderEvent { [MethodImpl(MethodImplOptions.NoInlining)] get => Capability as EventBase; }

        #endregion Propertis

        #region Constructor

        /// <summary>
        /// Initializes a new instance of an <see cref="EventViewModel"/> class that targets the 
        /// specified instance of a <see cref="EventBase"/> for configuration.
        /// </summary>
        /// <param name="capability">The <see cref="EventBase"/> to target for configuration.</param>
        /// <param name="configuredFeatureProviders">List of configured feature providers.</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public EventViewModel(EventBase capability, ExtendedObservableCollection<FeatureProviderConfigurationViewModel> configuredFeatureProviders) 
            : base(configuredFeatureProviders)
        {
            AddCommand = new RelayCommand(AddCommand_Execute, AddCommand_CanExecute);
            DeleteSelectedCommand = new RelayCommand(DeleteSelectedCommand_Execute, DeleteSelectedCommand_CanExecute);

            // The commands are created first, so they already exist when this raises the
            // Capability change notification during construction.
            Capability = capability;
        }


        #endregion Constructor

        #region Method

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AddCommand_Execute(object obj)
        {
            // The new link shares the same configured-provider collection and takes the data type
            // of the event, so FeatureProviderEvent must be set before this runs.
            var actionLink = new EventActionLinkViewModel(ConfiguredFeatureProviders, FeatureProviderEvent.EventDataType);
            ActionLinks.Add(actionLink);

            // Selecting the new link also makes DeleteSelectedCommand executable, since that check
            // only tests for a selection.
            SelectedActionLink = actionLink;

            SettingsViewModel.SettingsChanged = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool AddCommand_CanExecute(object obj) => ConfiguredFeatureProviders.Any();

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DeleteSelectedCommand_Execute(object obj)
        {
            // The CanExecute guard ensures a selection exists when this runs.
            ActionLinks.Remove(SelectedActionLink);

            // After removal, selection moves to the last remaining link; an empty list gives null,
            // which disables DeleteSelectedCommand.
            SelectedActionLink = ActionLinks.LastOrDefault();

            // Deleting marks the settings as changed here.
            SettingsViewModel.SettingsChanged = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool DeleteSelectedCommand_CanExecute(object obj) => SelectedActionLink is not null;
        #endregion Method
    }
}
