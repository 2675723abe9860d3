using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.ZallaVo.Configuration.ProviderConfiguration;

/// <summary>
/// Represents the configuration for a channel setting of a node.
/// </summary>
public class ChannelConfiguration : SettingsBase
{
    #region Constructoren

    /// <summary>
    /// Parameterless constructor leaves every property at its CLR default, so Led is 0 and
    /// Description is null until set, not the attribute defaults of 1 and "".
    /// </summary>
    public ChannelConfiguration()
    {
    }

    /// <summary>
    /// Arguments are assigned unchecked; a null description or negative channel is kept as given.
    /// </summary>
    public ChannelConfiguration(int channel, bool isInput, int led, bool invertOutput, string description)
    {
        Channel = channel;
        IsInput = isInput;
        Led = led;
        InvertOutput = invertOutput;
        Description = description;
    }

    #endregion

    #region properties

    /// <summary>
    /// Identifies the channel
    /// </summary>
    [SettingAttribute(0)]
    public int Channel { get; set; }

    /// <summary>
    /// Is Input or Output
    /// </summary>
    [SettingAttribute(false)]
    public bool IsInput { get; set; }

    /// <summary>
    /// Led
    /// </summary>
    [SettingAttribute(1)]
    public int Led { get; set; }

    /// <summary>
    /// When true, the driven state of this output channel is inverted before it reaches the
    /// hardware.
    /// </summary>
    [SettingAttribute(false)]
    public bool InvertOutput { get; set; }

    [SettingAttribute("")]
    public string Description { get; set; }

    #endregion
}
