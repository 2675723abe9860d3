/*
 * Implements a configurable action that, when executed, raises WriteValue with a target item and a
 * string value. Whoever handles that event performs the actual write. The value is either the
 * configured literal or is built from the triggering event's XML data, chosen by the name of its
 * root element. The WriteValueConfiguration is stored into, and read back from, a
 * ProviderConfiguration list keyed by the action Id through SaveSettings and Update. A lazily
 * built view and view model edit that configuration, and UpdateNodes feeds them the node list.
 */
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.OpcUaServerFeatureProvider.Configuration;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.OpcUaServerFeatureProvider;

public sealed class ActionWriteValue : ActionBase
{
    #region Fields

    private WriteValueConfiguration _configuration;

    private WriteValueConfigurationViewModel? _configurationViewModel;

    private const string DefaultName = "Write Value";

    /// <summary>
    /// Node names offered to the editor. The list starts empty and is replaced wholesale by
    /// UpdateNodes.
    /// </summary>
    private IEnumerable<string> _nodes;

    private object? _configurationControl;

    #endregion

    #region Properties

    public override string CapDefaultName => DefaultName;

    public override SettingsBase Configuration => _configuration;

    public override bool AllowDuplication => true;

    public override string Description => "Writes a value to an internal opc ua server item";

    public override EventActionTypes SupportedDataTypes => EventActionTypes.ServerMessage | EventActionTypes.Scanner |
                                                           EventActionTypes.Test | EventActionTypes.TestServiceStatusChanged;

    public override object? ConfigurationControl
    {
        get
        {
            // The view and view model are built once, on first read, from the configuration and
            // node list current at that moment. Later reads return the same view, and UpdateNodes
            // and Update then push changes into the view model instead.
            if (_configurationControl != null)
            {
                return _configurationControl;
            }

            _configurationViewModel = new WriteValueConfigurationViewModel(_configuration, _nodes);
            _configurationControl = new WriteValueConfigurationView(_configurationViewModel);
            return _configurationControl;
        }
    }
    #endregion

    #region Events

    /// <summary>
    /// Raised by Execute with the configured item and the resolved value. The action itself writes
    /// nothing, so nothing happens unless a handler is attached.
    /// </summary>
    public event EventHandler<WriteValueEventArgs>? WriteValue;

    #endregion

    #region Methods

    protected void OnWriteValue(WriteValueEventArgs args)
    {
        WriteValue?.Invoke(this, args);
    }

    #endregion

    #region Methods

    public ActionWriteValue(Guid instanceId, string instanceName, string providerName) : this(instanceId, instanceName,
        providerName,
        new WriteValueConfiguration(), Guid.Empty, DefaultName)
    {
    }

    public ActionWriteValue(Guid instanceId, string instanceName, string providerName, WriteValueConfiguration configuration, Guid id, string name) : base(instanceId, instanceName, providerName, id, name)
    {
        _nodes = new List<string>();
        _configuration = configuration;
    }

    public void UpdateNodes(IEnumerable<string> nodes)
    {
        _nodes = nodes;
        if (_configurationViewModel != null)
        {
            _configurationViewModel.AvailableNodes = nodes;
        }
    }

    public override void SaveSettings(SettingsBase configuration)
    {
        if (configuration is ProviderConfiguration providerConfiguration)
        {
            // Only the first entry with this Id is removed before the new one is added, so
            // repeated saves replace that entry instead of adding another.
            var writeValueConfiguration = providerConfiguration.WriteValueConfigurations.FirstOrDefault(c => c.Id == Id);

            if (writeValueConfiguration != null)
            {
                providerConfiguration.WriteValueConfigurations.Remove(writeValueConfiguration);
            }

            // If the editor was never opened there is no view model, so the current configuration
            // object itself is stamped with Id and Name and stored. Otherwise the view model's
            // Save result becomes the new configuration.
            var newSettings = _configurationViewModel?.Save() ?? _configuration;
            newSettings.Id = Id;
            newSettings.Name = Name;
            providerConfiguration.WriteValueConfigurations.Add(newSettings);
            _configuration = newSettings;
        }
        else
        {
            Logger.Log(LogLevels.Error, "Could not save configuration of ActionWriteValue (invalid configuration type).");
        }
    }

    public override void Update(SettingsBase configuration)
    {
        if (configuration is ProviderConfiguration providerConfiguration)
        {
            var writeValueConfiguration = providerConfiguration.WriteValueConfigurations.FirstOrDefault(c => c.Id == Id);

            // An Id not found in the provider configuration leaves the current configuration
            // untouched.
            if (writeValueConfiguration == null)
                return;

            _configuration = writeValueConfiguration;
            //if the settings window is opened, signal settings where updated
            _configurationViewModel?.Update(_configuration);
        }
        else
        {
            Logger.Log(LogLevels.Error, "Could not update configuration of ActionWriteValue (invalid configuration type).");
        }
    }

    public override ActionResult Execute(FeatureProviderEventArgs? args)
    {
        try
        {
            // A non-empty value without '[' is sent as is, so 'OK' is written literally whatever
            // triggered the action. An empty value, or one containing '[', falls through to
            // parsing args.
            if (!string.IsNullOrEmpty(_configuration.Value) && !_configuration.Value.Contains("["))
            {
                //if a value is defined that is not a bookmark, write the defined value to the node
                OnWriteValue(new WriteValueEventArgs(_configuration.Item, _configuration.Value));
            }
            else
            {
                //parse input data
                switch (args?.Data.Name.LocalName)
                {
                    // The root element's local name selects the message type. A null args gives a
                    // null name, which only reaches default, so args is non-null in these cases. A
                    // server message writes its Message text directly and ignores the configured
                    // value.
                    case nameof(ServerMessage):
                        if (Helper.TryDeserialize<ServerMessage>(args.Data, out var serverMessage))
                        {
                            OnWriteValue(new WriteValueEventArgs(_configuration.Item, serverMessage.Message));
                        }
                        else
                        {
                            Logger.Log(LogLevels.Warn, $"Unable to write value to {_configuration.Item} - Action input is invalid. Input is {args.Data}");
                        }
                        break;
                    // Matched by the literal element name but deserialized as ScannerMessage. The
                    // configured value serves as a template whose bookmarks are filled from the
                    // scan.
                    case "ScannerInput":
                        if (Helper.TryDeserialize<ScannerMessage>(args.Data, out var scanMessage))
                        {
                            OnWriteValue(new WriteValueEventArgs(_configuration.Item, Helper.ReplacePrintingBookmarks(_configuration.Value, scannerMessage: scanMessage)));
                        }
                        else
                        {
                            Logger.Log(LogLevels.Warn, $"Unable to write value to {_configuration.Item} - Action input is invalid. Input is {args.Data}");
                        }
                        break;
                    case nameof(Test):
                        if (Helper.TryDeserialize<Test>(args.Data, out var test))
                        {
                            // The configured value is the template here as well, with bookmarks
                            // filled from the deserialized Test.
                            OnWriteValue(new WriteValueEventArgs(_configuration.Item, Helper.ReplacePrintingBookmarks(_configuration.Value, test)));
                        }
                        else
                        {
                            Logger.Log(LogLevels.Warn, $"Unable to write value to {_configuration.Item} - Action input is invalid. Input is {args.Data}");
                        }
                        break;
                    case nameof(ServiceStatusMessage):
                        if (Helper.TryDeserialize<ServiceStatusMessage>(args.Data, out var statusInfo))
                        {
                            // Status messages go through ReplaceStatusDetailKeys instead of the
                            // printing bookmark replacement.
                            OnWriteValue(new WriteValueEventArgs(_configuration.Item, Helper.ReplaceStatusDetailKeys(_configuration.Value, statusInfo)));
                        }
                        else
                        {
                            Logger.Log(LogLevels.Warn, $"Unable to write value to {_configuration.Item} - Action input is invalid. Input is {args.Data}");
                        }
                        break;
                    default:
                        // Also reached when args is null, hence args?.Data in the message.
                        Logger.Log(LogLevels.Warn, $"Unable to write value to {_configuration.Item} - Action input is invalid. Input is {args?.Data}");
                        break;
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception, including one thrown by a WriteValue handler, is logged and
            // swallowed, so Execute still returns a result.
            Logger.Log(LogLevels.Error, ex);
        }

        // The result carries only the action Id and is the same whether the write was raised,
        // skipped or failed.
        return new ActionResult(Id);
    }

    #endregion
}
