/*
 * Turns incoming event data into output-channel levels for nodes and raises them as events:
 * WriteOutputs carries a full channel list for one node, WriteOutput carries a single channel.
 * Execute first checks the configuration. If it holds any node-channel entries, it builds a fixed
 * list per configured node, flipping Toggle channels against the list it raised last time, and
 * returns without reading args. Otherwise it dispatches on the local name of the input element to
 * the Test, ClipStatus or ServerMessage handling. SaveSettings and Update keep the held
 * configuration in step with the provider's list, matched by Id.
 */
using System.Collections.Generic;
using System.Linq;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.ZallaVo.Configuration.ActionConfigurations.SetOutputConfiguration;
using DORLELIO.Cliptest.Eventing.ZallaVo.Configuration.ProviderConfiguration;
using DORLELIO.Library.DeviceCommunication.Ret;
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.ZallaVo;

public class ActionSetOutput : ActionBase
{
    private const string DefaultName = "Set Output";
    private SetOutputConfiguration? _configuration;
    private SetOutputConfigurationViewModel? _configurationViewModel;
    private object? _configurationControl;
    /// <summary>
    /// Keyed by node serial number, this holds the channel list raised for that node by the
    /// configured path, so Toggle channels can flip on the next call. Only the configured path
    /// reads or writes it.
    /// </summary>
    private Dictionary<uint, List<ChannelInfo>> _lastNodeChannelStates;

    private readonly IEnumerable<Node> _nodes;

    #region PROPERTIES

    public MasterData Masterdata { get; set; }

    public override string CapDefaultName => DefaultName;
    public override string Description => "Set output channel signal level";
    public override bool AllowDuplication => true;
    public override EventActionTypes SupportedDataTypes => EventActionTypes.Test |
                                                           EventActionTypes.ClipStatus |
                                                           EventActionTypes.ServerMessage;

    public override SettingsBase? Configuration => _configuration;

    /// <summary>
    /// The control is built once. The view model is created alongside it, so SaveSettings only
    /// takes values from a view model after this getter has run.
    /// </summary>
    public override object? ConfigurationControl
    {
        get
        {
            if (_configurationControl != null) return _configurationControl;

            _configurationViewModel = new SetOutputConfigurationViewModel(_configuration!, Id);
            _configurationControl = new SetOutputConfigurationView(_configurationViewModel);
            return _configurationControl;
        }
    }

    #endregion

    public event EventHandler<WriteOutputEventArgs>? WriteOutput;

    protected void OnWriteOutput(WriteOutputEventArgs args)
    {
        WriteOutput?.Invoke(this, args);
    }
   
    public event EventHandler<WriteOutputsEventArgs>? WriteOutputs;

    protected void OnWriteOutputs(WriteOutputsEventArgs args)
    {
        WriteOutputs?.Invoke(this, args);
    }

    public override ActionResult Execute(FeatureProviderEventArgs? args)
    {
        try
        {
            #region Toggle
            // Configured entries take precedence: when there are any, the event arguments are
            // ignored.
            if (_configuration!.NodeChannelInfoConfigurations.Any())
            {
                // A group whose serial number matches no node is skipped, and no state is stored
                // for it.
                foreach (var group in _configuration.NodeChannelInfoConfigurations.GroupBy(n => n.Serialnumber))
                {
                    var selectedNode = _nodes.FirstOrDefault(n => n.Serialnumber == group.Key);
                    if (selectedNode != null)
                    {
                        var channelStates = new List<ChannelInfo>();
                        var nodeChannelInfoConfigurations = group.ToList();

                        // Every node gets exactly 15 entries, pins 0 to 14. Pins without an entry
                        // are set to Hiz, and if several entries name the same pin, the first one
                        // wins.
                        for (int i = 0; i < 15; i++)
                        {
                            var conf = nodeChannelInfoConfigurations.FirstOrDefault(c => c.Channel == i);

                            if (conf == null)
                            {
                                channelStates.Add(new ChannelInfo(i, false, ChannelState.Hiz, false));
                                continue;
                            }

                            // Toggle example: with no stored list or no stored pin the result is
                            // High. A stored High becomes Low, and a stored Low or Hiz becomes
                            // High.
                            if (conf.State == ChannelStates.Toggle)
                            {
                                if (_lastNodeChannelStates.ContainsKey(selectedNode.Serialnumber))
                                {
                                    var state = _lastNodeChannelStates[selectedNode.Serialnumber].FirstOrDefault(c => c.Pin == i);
                                    channelStates.Add(state == null ? new ChannelInfo(i, false, ChannelState.High, false) :
                                                                      new ChannelInfo(i, false, (state.State == ChannelState.High) ? ChannelState.Low : ChannelState.High, false));
                                }
                                else
                                {
                                    channelStates.Add(new ChannelInfo(i, false, ChannelState.High, false));
                                }
                            }
                            else
                            {
                                // Any non-Toggle state other than High gives Low.
                                channelStates.Add(new ChannelInfo(i, false, (conf.State == ChannelStates.High) ? ChannelState.High : ChannelState.Low, false));
                            }
                        }

                        // The stored list is replaced as a whole on every call, so the next Toggle
                        // compares against exactly what was raised this time.
                        if (_lastNodeChannelStates.ContainsKey(selectedNode.Serialnumber))
                        {
                            _lastNodeChannelStates[selectedNode.Serialnumber] = channelStates;
                        }
                        else
                        {
                            _lastNodeChannelStates.Add(selectedNode.Serialnumber, channelStates);
                        }

                        this.OnWriteOutputs(new WriteOutputsEventArgs(channelStates, selectedNode.Serialnumber));
                    }
                }

                return new ActionResult(Id);
            }
            #endregion

            var inputData = args?.Data;

            // A null args or null Data ends here with an error log.
            if (inputData == null)
            {
                Logger.Log(LogLevels.Error, "Action input is null");
                return new ActionResult(Id);
            }

            // The element's local name must equal the C# type name of one of the three input
            // kinds.
            switch (inputData.Name.LocalName)
            {
                #region Test

                case nameof(Test):
                    if (inputData.TryDeserialize(out Test? test))
                    {
                        // Each node gets one entry per channel it defines, not the fixed 15 used
                        // above, and all nodes are written on every test.
                        foreach (var selectedNode in _nodes)
                        {
                            var channelStates = new List<ChannelInfo>();

                            foreach (var channel in selectedNode.Channels)
                            {
                                // A test in error (not ok) drives every channel to the same level
                                // as a failed clip: High, or Low when the output is inverted.
                                if (test!.Status == TestStatus.Error)
                                {
                                    channelStates.Add(new ChannelInfo(channel.Channel, channel.IsInput, channel.InvertOutput ? ChannelState.Low : ChannelState.High, channel.IsInput));
                                    continue;
                                }

                                // Clips are matched to channels by LED, and a channel with no
                                // matching clip on the board is set to Hiz.
                                var testClip = test.Board.Clips.FirstOrDefault(c => c.LED == channel.Led);
                                if (testClip == null)
                                {
                                    channelStates.Add(new ChannelInfo(channel.Channel, channel.IsInput, ChannelState.Hiz, channel.IsInput));
                                    continue;
                                }

                                // Ok and both Skip states count as a pass and give Low, or High
                                // when inverted. Every other clip state is driven like a failure.
                                if (testClip.TestState == ClipTestState.Ok 
                                    || testClip.TestState == ClipTestState.SkipClip 
                                    || testClip.TestState == ClipTestState.SkipClipSerialNumber)
                                {
                                    channelStates.Add(new ChannelInfo(channel.Channel, channel.IsInput, channel.InvertOutput ? ChannelState.High : ChannelState.Low, channel.IsInput));
                                }
                                else
                                {
                                    channelStates.Add(new ChannelInfo(channel.Channel, channel.IsInput, channel.InvertOutput ? ChannelState.Low : ChannelState.High, channel.IsInput));
                                }
                            }

                            this.OnWriteOutputs(new WriteOutputsEventArgs(channelStates, selectedNode.Serialnumber));
                        }
                    }
                    else
                    {
                        Logger.Log(LogLevels.Error, $"Error Set Output - Action input is invalid. Input is {inputData}");
                    }

                    break;

                #endregion

                #region ClipStatus

                case nameof(ClipStatus):
                    if (inputData.TryDeserialize(out ClipStatus? clipStatus))
                    {
                        // Looks the clip up by address across all boards. Masterdata has to be set
                        // before a ClipStatus arrives; if it is null, the exception is caught
                        // below and logged as Fatal.
                        Clip? masterdataClip = Masterdata.Boards.SelectMany(b => b.Clips).FirstOrDefault(c => c.Address == clipStatus!.Address);

                        if (masterdataClip == null)
                        {
                            Logger.Log(LogLevels.Error, "Clip with address " + clipStatus!.Address + " not found in masterdata");
                            break;
                        }

                        // This takes the first node that has an output channel for the clip's LED.
                        // The next line then picks that same channel from the node.
                        var selectedNode = _nodes.FirstOrDefault(x => x.Channels.Any(c => c.Led == masterdataClip.LED && c.IsInput == false));
                        var selectedChannel = selectedNode?.Channels.FirstOrDefault(c => c.Led == masterdataClip.LED && c.IsInput == false);
                        if (selectedChannel == null)
                        {
                            Logger.Log(LogLevels.Error, $"Node or channel configuration not found for clip {masterdataClip.LED}");
                            break;
                        }

                        // Pressed drives High, or Low when inverted. Any other clip state drives
                        // Low, or High when inverted. Only this one channel is written.
                        this.OnWriteOutput(clipStatus.State == ClipState.Pressed
                            ? new WriteOutputEventArgs(selectedChannel.Channel, selectedChannel.InvertOutput ? ChannelState.Low : ChannelState.High, selectedNode!.Serialnumber)
                            : new WriteOutputEventArgs(selectedChannel.Channel, selectedChannel.InvertOutput ? ChannelState.High : ChannelState.Low, selectedNode!.Serialnumber));
                    }
                    else
                    {
                        Logger.Log(LogLevels.Error, $"Error Set Output - Action input is invalid. Input is {inputData}");
                    }

                    break;
                #endregion

                #region ServerMessage

                case nameof(ServerMessage):
                    if (inputData.TryDeserialize(out ServerMessage? serverMessage))
                    {
                        // The message is expected as channel, state name and serial number, split
                        // on StringDelimiters.Comma. For example, fields 3, High, 1024 become
                        // channel 3, ChannelState.High and serial 1024. Fields after the third are
                        // ignored.
                        var messageData = serverMessage!.Message.Split(StringDelimiters.Comma);
                        if (messageData.Length < 3)
                        {
                            Logger.Log(LogLevels.Error, $"Message {serverMessage.Message} has invalid content. Received {messageData.Length}/3 parameters.");
                            break;
                        }

                        // If any field fails to parse, nothing is raised and nothing is logged.
                        if (int.TryParse(messageData[0], out var channel) &&
                            System.Enum.TryParse(messageData[1], out ChannelState chState) &&
                            uint.TryParse(messageData[2], out var serialnumber))
                        {
                            this.OnWriteOutput(new WriteOutputEventArgs(channel, chState, serialnumber));
                        }
                    }
                    else
                    {
                        Logger.Log(LogLevels.Error, $"Error Set Output - Action input is invalid. Input is {inputData}");
                    }

                    break;

                #endregion

                default:
                    Logger.Log(LogLevels.Error, $"Error Set Output - Action input is invalid. Input is {inputData}");
                    break;
            }

            // The result carries only Id, so callers cannot tell a handled input from a logged
            // error.
            return new ActionResult(Id);

        }
        catch (Exception e)
        {
            Logger.Log(LogLevels.Fatal, e);
            return new ActionResult(Id);
        }
    }

    /// <summary>
    /// Creates a new action with an empty configuration, an empty Guid as id and the default name.
    /// </summary>
    public ActionSetOutput(Guid instanceId, string instanceName, string providerName, IEnumerable<Node> nodes) : base(instanceId, instanceName, providerName, Guid.Empty, DefaultName)
    {
        _configuration = new SetOutputConfiguration();
        _lastNodeChannelStates = new Dictionary<uint, List<ChannelInfo>>();
        _nodes = nodes;
    }

    /// <summary>
    /// Rebuilds an action from a stored configuration, with its id and name passed in.
    /// </summary>
    public ActionSetOutput(Guid instanceId, string instanceName, string providerName, SetOutputConfiguration configuration, IEnumerable<Node> nodes, Guid id, string name) : base(instanceId, instanceName, providerName, id, name)
    {
        _configuration = configuration;
        _lastNodeChannelStates = new Dictionary<uint, List<ChannelInfo>>();
        _nodes = nodes;
    }

    /// <summary>
    /// Replaces this action's entry in the provider list, matched by Id, with the current
    /// configuration. That is the view model's Save result if the control was opened, otherwise the
    /// held configuration. It stamps Id and Name so Update can find the entry again.
    /// </summary>
    public override void SaveSettings(SettingsBase configuration)
    {
        if (configuration is ProviderConfiguration pc)
        {
            var remove = pc.SetOutputConfigurations.FirstOrDefault(c => c.Id == Id);

            if (remove != null)
            {
                pc.SetOutputConfigurations.Remove(remove);
            }

            var setOutputConfiguration = _configurationViewModel?.Save() ?? _configuration!;
            setOutputConfiguration.Id = Id;
            setOutputConfiguration.Name = Name;

            pc.SetOutputConfigurations.Add(setOutputConfiguration);

            _configuration = setOutputConfiguration;
        }
        else
        {
            Logger.Log(LogLevels.Fatal, "Could not save configuration of ActionSetOutput (invalid configuration type).", LogDestination.File);
        }
    }

    public override void Update(SettingsBase configuration)
    {
        if (configuration is ProviderConfiguration pc)
        {
            // If no entry has this Id, _configuration becomes null.
            _configuration = pc.SetOutputConfigurations.FirstOrDefault(c => c.Id == Id);
            _configurationViewModel?.Update(_configuration!);
        }
        else
        {
            Logger.Log(LogLevels.Fatal, "Could not update configuration of ActionSetOutput (invalid configuration type).", LogDestination.File);
        }
    }
}
