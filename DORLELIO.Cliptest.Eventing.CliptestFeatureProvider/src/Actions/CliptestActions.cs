/*
 * Supplies the cliptest provider's actions: a delayed HTTP request, adding a note to a running
 * test, feeding a scan to a workplace, and setting a clip's status. Each action holds one
 * configuration object and builds its view and view model together on first access to
 * ConfigurationControl. Execute hands the work to the runtime singletons HttpService and
 * StaticProcessor. SaveSettings replaces the action's entry, matched by Id, in the matching list
 * of the shared ProviderConfiguration and then keeps the saved object. The three-argument
 * constructors create an action with an empty Guid and the default name.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.ProviderConfiguration;
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Actions
{
    /// <summary>
    /// Sends the configured HTTP GET (or POST with the configured data) after the configured delay.
    /// </summary>
    public class ActionSendHttpMessage : ActionBase
    {
        private const string DefaultName = "Send Http Message";
        private SendHttpMessageConfiguration _configuration;
        private SendHttpMessageConfigurationViewModel _configurationViewModel;
        private object _configurationControl;

        public override SettingsBase Configuration => _configuration;
        public override string CapDefaultName => DefaultName;
        public override bool AllowDuplication => true;
        public override string Description => "Sends a http message";
        public override EventActionTypes SupportedDataTypes => EventActionTypes.All;

        public override object ConfigurationControl
        {
            get
            {
                // The view and its view model are created once. Until then,
                // _configurationViewModel is null and SaveSettings saves _configuration as it is.
                if (_configurationControl != null) return _configurationControl;
                _configurationViewModel = new SendHttpMessageConfigurationViewModel(_configuration);
                _configurationControl = new SendHttpMessageConfigurationView(_configurationViewModel);
                return _configurationControl;
            }
        }

        /// <summary>
        /// This action starts from the defaults that SettingsBase supplies for its configuration
        /// type; the other actions start from a plain new configuration object.
        /// </summary>
        public ActionSendHttpMessage(Guid instanceId, string instanceName, string providerName)
            : this(instanceId, instanceName, providerName, SettingsBase.GetDefaults<SendHttpMessageConfiguration>(out _), Guid.Empty, DefaultName) { }

        public ActionSendHttpMessage(Guid instanceId, string instanceName, string providerName, SendHttpMessageConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name)
        {
            _configuration = configuration;
        }

        public override ActionResult Execute(FeatureProviderEventArgs args)
        {
            // The configuration is captured in a local, so a SaveSettings that swaps
            // _configuration during the delay does not change the object this run sends.
            var configuration = _configuration;
            // The request runs as fire-and-forget work that nothing awaits, so every error must be
            // caught and logged inside it.
            Task.Run(async () =>
            {
                try
                {
                    // The delay is measured in whole or fractional seconds; for example, 2.5 waits
                    // two and a half seconds before sending.
                    await Task.Delay(TimeSpan.FromSeconds(configuration.SecondsExecutionDelay));
                    // A POST also sends the configured data with its content type, while a GET
                    // sends only the URL and credentials; the flag for appending credentials to
                    // the URL is passed to both.
                    var response = configuration.UsePostRequest
                        ? await HttpService.Instance.PostAsync(configuration.Message, configuration.User, configuration.Passwd, configuration.AppendCredentialsToUrl, configuration.Data, configuration.ContentType)
                        : await HttpService.Instance.GetAsync(configuration.Message, configuration.User, configuration.Passwd, configuration.AppendCredentialsToUrl);
                    // The logged URL is the one the shared service used last, with its password
                    // masked.
                    Logger.Log(LogLevels.Debug, $"{Name}: {HttpService.Instance.GetLatestUrlWithMaskedPassword()} answered {response}", LogDestination.File);
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Error, ex, LogDestination.File);
                }
            });
            // The result is returned before the request is sent, so it says nothing about the HTTP
            // outcome.
            return new ActionResult(Id);
        }

        public override void SaveSettings(SettingsBase configuration)
        {
            if (configuration is not ProviderConfiguration core) return;
            // Entries with this Id are replaced, and the saved object becomes the action's
            // configuration.
            core.SendHttpMessageConfigurations.RemoveAll(c => c.Id == Id);
            var settings = _configurationViewModel?.Save() ?? _configuration;
            settings.Id = Id;
            settings.Name = Name;
            core.SendHttpMessageConfigurations.Add(settings);
            _configuration = settings;
        }
    }

    /// <summary>
    /// Adds the configured note (or the event's text) to the running test of the workplace.
    /// </summary>
    public class ActionAddNote : ActionBase
    {
        private const string DefaultName = "Add Note";
        private AddNoteConfiguration _configuration;
        private AddNoteConfigurationViewModel _configurationViewModel;
        private object _configurationControl;

        public override SettingsBase Configuration => _configuration;
        public override string CapDefaultName => DefaultName;
        public override bool AllowDuplication => true;
        public override string Description => "Adds a note to the running test";
        public override EventActionTypes SupportedDataTypes => EventActionTypes.All;

        public override object ConfigurationControl
        {
            get
            {
                if (_configurationControl != null) return _configurationControl;
                _configurationViewModel = new AddNoteConfigurationViewModel(_configuration);
                _configurationControl = new AddNoteConfigurationView(_configurationViewModel);
                return _configurationControl;
            }
        }

        public ActionAddNote(Guid instanceId, string instanceName, string providerName)
            : this(instanceId, instanceName, providerName, new AddNoteConfiguration(), Guid.Empty, DefaultName) { }

        public ActionAddNote(Guid instanceId, string instanceName, string providerName, AddNoteConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name)
        {
            _configuration = configuration;
        }

        public override ActionResult Execute(FeatureProviderEventArgs args)
        {
            // A configured note wins; otherwise the event data's text is used. With no note and no
            // event data, null is passed on.
            var note = string.IsNullOrEmpty(_configuration.Note) ? args?.Data?.Value : _configuration.Note;
            StaticProcessor.GetInstance().HandleActionAddNoteToTest(_configuration.Workplace, note);
            return new ActionResult(Id);
        }

        public override void SaveSettings(SettingsBase configuration)
        {
            if (configuration is not ProviderConfiguration core) return;
            core.AddNoteConfigurations.RemoveAll(c => c.Id == Id);
            var settings = _configurationViewModel?.Save() ?? _configuration;
            settings.Id = Id;
            settings.Name = Name;
            core.AddNoteConfigurations.Add(settings);
            _configuration = settings;
        }
    }

    /// <summary>
    /// Hands the configured scan data (or the text of the event's scanner/server message) to the workplace as a scan.
    /// </summary>
    public class ActionExecuteScan : ActionBase
    {
        private const string DefaultName = "Execute Scan";
        private ExecuteScanConfiguration _configuration;
        private ExecuteScanConfigurationViewModel _configurationViewModel;
        private object _configurationControl;

        public override SettingsBase Configuration => _configuration;
        public override string CapDefaultName => DefaultName;
        public override bool AllowDuplication => true;
        public override string Description => "Performs a scan input";
        /// <summary>
        /// Unlike the other actions, this one accepts only custom, scanner and server message
        /// events.
        /// </summary>
        public override EventActionTypes SupportedDataTypes => EventActionTypes.CUSTOM | EventActionTypes.ScannerMessage | EventActionTypes.ServerMessage;

        public override object ConfigurationControl
        {
            get
            {
                if (_configurationControl != null) return _configurationControl;
                _configurationViewModel = new ExecuteScanConfigurationViewModel(_configuration);
                _configurationControl = new Configuration.Actions.ExecuteScanConfiguration.ExecuteScanConfigurationView(_configurationViewModel);
                return _configurationControl;
            }
        }

        public ActionExecuteScan(Guid instanceId, string instanceName, string providerName)
            : this(instanceId, instanceName, providerName, new ExecuteScanConfiguration(), Guid.Empty, DefaultName) { }

        public ActionExecuteScan(Guid instanceId, string instanceName, string providerName, ExecuteScanConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name)
        {
            _configuration = configuration;
        }

        public override ActionResult Execute(FeatureProviderEventArgs args)
        {
            // Configured scan data always wins, and the event data is read only when it is empty.
            var data = _configuration.ScanData;
            if (string.IsNullOrEmpty(data) && args?.Data != null)
            {
                // The element name chooses how the data is read: a ScannerMessage yields its Data,
                // a ServerMessage yields its Message, and any other element, or one that fails to
                // deserialize, yields its plain text. With no event data, the empty scan data is
                // passed on.
                data = args.Data.Name.LocalName == nameof(ScannerMessage) && args.Data.TryDeserialize(out ScannerMessage scannerMessage) ? scannerMessage.Data
                    : args.Data.Name.LocalName == nameof(ServerMessage) && args.Data.TryDeserialize(out ServerMessage serverMessage) ? serverMessage.Message
                    : args.Data.Value;
            }
            StaticProcessor.GetInstance().HandleActionExecuteScan(data, _configuration.Workplace);
            return new ActionResult(Id);
        }

        public override void SaveSettings(SettingsBase configuration)
        {
            if (configuration is not ProviderConfiguration core) return;
            // This action's entries are kept in the HandleScanConfigurations list.
            core.HandleScanConfigurations.RemoveAll(c => c.Id == Id);
            var settings = _configurationViewModel?.Save() ?? _configuration;
            settings.Id = Id;
            settings.Name = Name;
            core.HandleScanConfigurations.Add(settings);
            _configuration = settings;
        }
    }

    /// <summary>
    /// Sets the configured clip to the configured state, as if the receiver had reported it.
    /// </summary>
    public class ActionClipStatusChanged : ActionBase
    {
        private const string DefaultName = "Change Clip Status";
        private ChangeClipStatusConfiguration _configuration;
        private ChangeClipStatusConfigurationViewModel _configurationViewModel;
        private object _configurationControl;

        public override SettingsBase Configuration => _configuration;
        public override string CapDefaultName => DefaultName;
        public override bool AllowDuplication => true;
        public override string Description => "Changes the status of a clip";
        public override EventActionTypes SupportedDataTypes => EventActionTypes.All;

        public override object ConfigurationControl
        {
            get
            {
                if (_configurationControl != null) return _configurationControl;
                // This view model is created empty and then filled by Update, instead of taking
                // the configuration in its constructor.
                _configurationViewModel = new ChangeClipStatusConfigurationViewModel();
                _configurationViewModel.Update(_configuration);
                _configurationControl = new ChangeClipStatusConfigurationView(_configurationViewModel);
                return _configurationControl;
            }
        }

        public ActionClipStatusChanged(Guid instanceId, string instanceName, string providerName)
            : this(instanceId, instanceName, providerName, new ChangeClipStatusConfiguration(), Guid.Empty, DefaultName) { }

        public ActionClipStatusChanged(Guid instanceId, string instanceName, string providerName, ChangeClipStatusConfiguration configuration, Guid id, string name)
            : base(instanceId, instanceName, providerName, id, name)
        {
            _configuration = configuration;
        }

        public override ActionResult Execute(FeatureProviderEventArgs args)
        {
            // The event data is ignored; the configured address and state are serialized as a
            // ClipStatus and passed on as a string.
            StaticProcessor.GetInstance().HandleActionClipChange(Helper.Serialize(new ClipStatus(_configuration.ClipAddress, _configuration.ClipState), false));
            return new ActionResult(Id);
        }

        public override void SaveSettings(SettingsBase configuration)
        {
            if (configuration is not ProviderConfiguration core) return;
            // Entries with this Id are replaced, and the saved object becomes the action's
            // configuration.
            core.ChangeClipStatusConfigurations.RemoveAll(c => c.Id == Id);
            var settings = _configurationViewModel?.Save() ?? _configuration;
            settings.Id = Id;
            settings.Name = Name;
            core.ChangeClipStatusConfigurations.Add(settings);
            _configuration = settings;
        }
    }
}
