// Written for the build (missing from the first commit): the eventing editor's view models, from their callers
// (EventViewModel, ActionViewModel, EventActionLinkViewModel, ConditionsConfigurationViewModel, SettingsViewModel).
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Cliptest.Service.GUI.ConfigurationExport;
using DORLELIO.Library.FontAwesome.WPF;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Service.GUI.ViewModels
{
    /// <summary>
    /// An event or action of a configured provider with the links that start from it.
    /// </summary>
    public abstract class CapabilityViewModel : EventingViewModelBase
    {
        public static FontAwesomeIcon Icon => FontAwesomeIcon.None;
        /// <summary>
        /// This is the same collection instance that EventingConfigurationViewModel owns and fills,
        /// passed down by reference, so providers added later are visible here too.
        /// </summary>
        public ExtendedObservableCollection<FeatureProviderConfigurationViewModel> ConfiguredFeatureProviders { get; }
        public ExtendedObservableCollection<EventActionLinkViewModel> ActionLinks { get; } = new ExtendedObservableCollection<EventActionLinkViewModel>();
        public abstract CapabilityBase Capability { get; set; }
        public string Name => Capability?.Name;
        /// <summary>
        /// The base class reports no count; derived types may override this.
        /// </summary>
        public virtual int? Count => null;

        protected CapabilityViewModel(ExtendedObservableCollection<FeatureProviderConfigurationViewModel> configuredFeatureProviders)
        {
            ConfiguredFeatureProviders = configuredFeatureProviders;
        }
    }

    /// <summary>
    /// A configured eventing provider instance, made by its factory, with its events, actions and conditions.
    /// </summary>
    public class FeatureProviderConfigurationViewModel : EventingViewModelBase
    {
        public FeatureProviderConfiguration Configuration { get; }
        public FeatureProviderBase Provider { get; }
        /// <summary>
        /// InstanceName writes straight into Configuration, so Save needs no separate copy step for
        /// it.
        /// </summary>
        public string InstanceName { get => Configuration.InstanceName; set { Configuration.InstanceName = value; RaisePropertyChanged(); } }
        public object ConfigurationControl => Provider?.ConfigurationControl;
        public List<EventViewModel> Events { get; }
        public List<ActionViewModel> Actions { get; }
        public List<ConditionViewModel> Conditions { get; }

        public FeatureProviderConfigurationViewModel(FeatureProviderConfiguration configuration, FeatureProviderBase provider, ExtendedObservableCollection<FeatureProviderConfigurationViewModel> configuredFeatureProviders)
        {
            Configuration = configuration;
            Provider = provider;
            // Events and Actions split the provider's capabilities by type, so a capability that
            // is neither EventBase nor ActionBase appears in neither list. A null provider gives
            // empty lists, and the configuration is still kept so it can be saved back unchanged.
            Events = provider?.Capabilities?.OfType<EventBase>().Select(e => new EventViewModel(e, configuredFeatureProviders)).ToList() ?? new List<EventViewModel>();
            Actions = provider?.Capabilities?.OfType<ActionBase>().Select(a => new ActionViewModel(a, configuredFeatureProviders)).ToList() ?? new List<ActionViewModel>();
            Conditions = provider?.Conditions?.Select(c => new ConditionViewModel { Condition = c }).ToList() ?? new List<ConditionViewModel>();
        }

        /// <summary>
        /// The provider persists its own settings first, then the same Configuration object is
        /// returned, already holding any InstanceName edit.
        /// </summary>
        public FeatureProviderConfiguration Save()
        {
            Provider?.SaveSettings();
            return Configuration;
        }
    }

    /// <summary>
    /// A condition of a configured provider that a linked action requires.
    /// </summary>
    public class ConditionConfigurationViewModel : EventingViewModelBase
    {
        private FeatureProviderConfigurationViewModel _selectedFeatureProvider;
        private ConditionViewModel _selectedCondition;

        public ExtendedObservableCollection<FeatureProviderConfigurationViewModel> ConfiguredFeatureProviders { get; }
        public FeatureProviderConfigurationViewModel SelectedFeatureProvider
        {
            get => _selectedFeatureProvider;
            // Changing the provider resets SelectedCondition to that provider's first condition,
            // or to null when the value is null or the provider has no conditions.
            set { _selectedFeatureProvider = value; RaisePropertyChanged(); SelectedCondition = value?.Conditions.FirstOrDefault(); }
        }
        public ConditionViewModel SelectedCondition { get => _selectedCondition; set { _selectedCondition = value; RaisePropertyChanged(); } }

        public ConditionConfigurationViewModel(ExtendedObservableCollection<FeatureProviderConfigurationViewModel> configuredFeatureProviders)
        {
            ConfiguredFeatureProviders = configuredFeatureProviders;
            // A new condition starts on the first provider that offers any condition; when none
            // does, both selections stay null.
            SelectedFeatureProvider = configuredFeatureProviders.FirstOrDefault(p => p.Conditions.Any());
        }

        public ConditionConfigurationViewModel(ExtendedObservableCollection<FeatureProviderConfigurationViewModel> configuredFeatureProviders, ConditionConfiguration configuration)
        {
            ConfiguredFeatureProviders = configuredFeatureProviders;
            // The order matters: the SelectedFeatureProvider setter first picks the provider's
            // first condition, and the next line replaces it with the configured one. If the
            // ConditionId is not found, SelectedCondition ends up null rather than staying on the
            // first condition.
            SelectedFeatureProvider = configuredFeatureProviders.FirstOrDefault(p => p.Configuration.InstanceId == configuration.ProviderId);
            SelectedCondition = SelectedFeatureProvider?.Conditions.FirstOrDefault(c => c.Condition.Id == configuration.ConditionId);
        }

        /// <summary>
        /// A missing provider or condition selection is written with Guid.Empty in place of that
        /// id.
        /// </summary>
        public ConditionConfiguration Save() => new ConditionConfiguration { ProviderId = SelectedFeatureProvider?.Configuration.InstanceId ?? Guid.Empty, ConditionId = SelectedCondition?.Condition.Id ?? Guid.Empty };
    }

    public partial class ConditionsConfigurationViewModel
    {
        public ConditionsConfigurationViewModel()
        {
            AddConditionCommand = new RelayCommand(AddConditionCommand_Executed, AddConditionCommand_CanExecute);
            DeleteSelectedConditionCommand = new RelayCommand(DeleteSelectedConditionCommand_Executed, DeleteSelectedConditionCommand_CanExecute);
        }

        /// <summary>
        /// Produces one ConditionConfiguration per configured condition, in list order.
        /// </summary>
        public List<ConditionConfiguration> Save() => ConfiguredConditions.Select(c => c.Save()).ToList();
    }

    /// <summary>
    /// The eventing part of the service configuration: provider instances and the links of their events to actions.
    /// Links whose provider is not installed here are kept as they are.
    /// </summary>
    public class EventingConfigurationViewModel : EventingViewModelBase
    {
        /// <summary>
        /// Holds the loaded links whose event or action could not be found. GetLinks appends them
        /// unchanged, so saving or exporting keeps them even though they cannot be edited here.
        /// </summary>
        private readonly List<EventActionLinkConfiguration> _unresolvedLinks = new List<EventActionLinkConfiguration>();
        private bool _isEventingLicensed;

        /// <summary>
        /// Filled by ComposeParts in the constructor; the empty default lets Update run, with every
        /// provider left null, when nothing was composed.
        /// </summary>
        [ImportMany(typeof(IFeatureProviderFactory))]
        public IEnumerable<IFeatureProviderFactory> FeatureProviderFactories { get; set; } = Array.Empty<IFeatureProviderFactory>();

        public ExtendedObservableCollection<FeatureProviderConfigurationViewModel> ConfiguredFeatureProviders { get; } = new ExtendedObservableCollection<FeatureProviderConfigurationViewModel>();

        public bool IsEventingLicensed { get => _isEventingLicensed; set { _isEventingLicensed = value; RaisePropertyChanged(); } }

        public ICommand ExportCommand { get; }

        public EventingConfigurationViewModel()
        {
            // The command parameter is used as the target path when it is a string; otherwise the
            // export goes to EventingConfiguration.xml beside the executable.
            ExportCommand = new RelayCommand(o => Export(o as string ?? Path.Combine(AppContext.BaseDirectory, "EventingConfiguration.xml")));
            try
            {
                var catalog = new AggregateCatalog();
                // Every matching assembly in the base directory is added to the catalog. Any
                // exception from loading or composing is logged as a warning, and the constructor
                // still completes.
                foreach (string file in Directory.EnumerateFiles(AppContext.BaseDirectory, "DORLELIO.Cliptest.*.dll"))
                    catalog.Catalogs.Add(new AssemblyCatalog(file));
                new CompositionContainer(catalog).ComposeParts(this);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Warn, ex);
            }
        }

        public void Update(AppConfigService config)
        {
            // Update rebuilds everything from the given configuration; clearing both lists first
            // keeps a repeated Update, such as a discard, from duplicating providers or links.
            ConfiguredFeatureProviders.Clear();
            _unresolvedLinks.Clear();
            foreach (var configuration in config.FeatureProviderConfigurations ?? new List<FeatureProviderConfiguration>())
            {
                FeatureProviderBase provider = null;
                try
                {
                    // The factory is matched by FeatureProviderId. If no factory matches, or
                    // CreateInstance throws (which is logged), the provider stays null, yet the
                    // configuration is still added so it round-trips on Save.
                    provider = FeatureProviderFactories.FirstOrDefault(f => f.FeatureProviderId == configuration.FeatureProviderId)?.CreateInstance(configuration.InstanceId, configuration.InstanceName);
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Error, ex);
                }
                ConfiguredFeatureProviders.Add(new FeatureProviderConfigurationViewModel(configuration, provider, ConfiguredFeatureProviders));
            }

            // Links are resolved only after every provider is in place, because a link may refer
            // to a provider listed after its event's provider.
            foreach (var link in config.EventActionLinkConfigurations ?? new List<EventActionLinkConfiguration>())
            {
                var eventViewModel = FindProvider(link.EventProviderId)?.Events.FirstOrDefault(e => e.Capability.Id == link.EventId);
                var actionProvider = FindProvider(link.ActionProviderId);
                var action = actionProvider?.Actions.FirstOrDefault(a => a.Capability.Id == link.ActionId);
                // If either end cannot be resolved, the link is kept in its raw form. For example,
                // an event whose provider has no installed factory yields a null provider with no
                // events, so the link lands in _unresolvedLinks.
                if (eventViewModel == null || action == null)
                {
                    _unresolvedLinks.Add(link);
                    continue;
                }
                // The resolved link view model gets the action's provider and the enabled flag,
                // and is then attached to the event's ActionLinks. For example, event E of
                // instance A linked to action X of instance B appears under E with B selected.
                var linkViewModel = new EventActionLinkViewModel(ConfiguredFeatureProviders, eventViewModel.EventDataType) { SelectedActionFeatureProvider = actionProvider, IsEnabled = link.IsEnabled };
                linkViewModel.SelectedAction = action;
                // The conditions are loaded into the ActionViewModel's own
                // ConditionsConfiguration, not into the link. Two links to the same action
                // therefore share one condition set, which holds whatever the last of those links
                // loaded.
                action.ConditionsConfiguration.Update(link.Conditions ?? new List<ConditionConfiguration>());
                eventViewModel.ActionLinks.Add(linkViewModel);
            }
        }

        public void Save(AppConfigService config)
        {
            // Each provider persists its settings through its Save call while the list is built;
            // links follow in GetLinks order.
            config.FeatureProviderConfigurations = ConfiguredFeatureProviders.Select(p => p.Save()).ToList();
            config.EventActionLinkConfigurations = GetLinks().ToList();
        }

        /// <summary>
        /// Writes the providers (with their settings) and the links to a file that another service's configuration can take over.
        /// </summary>
        public void Export(string path)
        {
            // A provider's settings are exported as the string form of ExportSettings, which is
            // null when the provider is null or returns null.
            var export = new EventingConfigurationExport
            {
                FeatureProviderConfigurations = ConfiguredFeatureProviders.Select(p => new FeatureProviderConfigurationExport
                {
                    FeatureProviderId = p.Configuration.FeatureProviderId,
                    InstanceId = p.Configuration.InstanceId,
                    InstanceName = p.Configuration.InstanceName,
                    Settings = p.Provider?.ExportSettings()?.ToString()
                }).ToList(),
                EventActionLinkConfigurations = GetLinks().Select(l => new EventActionLinkConfigurationExport
                {
                    EventProviderId = l.EventProviderId, EventId = l.EventId, ActionProviderId = l.ActionProviderId, ActionId = l.ActionId,
                    IsEnabled = l.IsEnabled, Conditions = l.Conditions
                }).ToList()
            };
            // SettingsBase.Export turns the export object into the document's root, and Save
            // writes it to the given path.
            new System.Xml.Linq.XDocument(SettingsBase.Export(export)).Save(path);
        }

        /// <summary>
        /// Matches by InstanceId; if two providers share an id, the first one wins.
        /// </summary>
        private FeatureProviderConfigurationViewModel FindProvider(Guid instanceId) => ConfiguredFeatureProviders.FirstOrDefault(p => p.Configuration.InstanceId == instanceId);

        /// <summary>
        /// Enumerated lazily on each call. Resolved links come first, in provider, then event, then
        /// link order, skipping any link with no selected action; the unresolved links follow
        /// unchanged.
        /// </summary>
        private IEnumerable<EventActionLinkConfiguration> GetLinks()
        {
            foreach (var provider in ConfiguredFeatureProviders)
                foreach (var eventViewModel in provider.Events)
                    foreach (var link in eventViewModel.ActionLinks.Where(l => l.SelectedAction != null))
                        yield return new EventActionLinkConfiguration
                        {
                            EventProviderId = provider.Configuration.InstanceId, EventId = eventViewModel.Capability.Id,
                            ActionProviderId = link.SelectedActionFeatureProvider.Configuration.InstanceId, ActionId = link.SelectedAction.Capability.Id,
                            IsEnabled = link.IsEnabled, Conditions = link.SelectedAction.ConditionsConfiguration.Save()
                        };
            foreach (var link in _unresolvedLinks)
                yield return link;
        }

        /// <summary>
        /// Disposes each provider that was actually created; null providers are skipped.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed && disposing)
                foreach (var provider in ConfiguredFeatureProviders)
                    provider.Provider?.Dispose();
            base.Dispose(disposing);
        }
    }
}
