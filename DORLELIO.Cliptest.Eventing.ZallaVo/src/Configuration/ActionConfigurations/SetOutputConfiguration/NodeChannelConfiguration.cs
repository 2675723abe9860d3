using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.ZallaVo.Configuration.ActionConfigurations.SetOutputConfiguration;

/// <summary>
/// Represents a configuration for a specific node and channel setting.
/// </summary>
public class NodeChannelConfiguration : SettingsBase
{
    #region Constructors

    /// <summary>
    /// Default leaves Serialnumber and Channel at 0 and State at the enum's zero value.
    /// </summary>
    public NodeChannelConfiguration()
    { }

    /// <summary>
    /// Channel is unsigned here while ChannelConfiguration uses int, so matching needs a
    /// conversion.
    /// </summary>
    public NodeChannelConfiguration(uint serialnumber, uint channel, ChannelStates state)
    {
        Serialnumber = serialnumber;
        Channel = channel;
        State = state;
    }

    #endregion

    /// <summary>
    /// The serialnumber of the node
    /// </summary>
    [SettingAttribute]
    public uint Serialnumber { get; set; }

    /// <summary>
    /// The channel in the node to execute
    /// </summary>
    [SettingAttribute]
    public uint Channel { get; set; }

    /// <summary>
    /// The output state of the channel
    /// </summary>
    [SettingAttribute]
    public ChannelStates State { get; set; }
}
