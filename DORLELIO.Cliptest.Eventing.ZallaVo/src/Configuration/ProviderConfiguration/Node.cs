/*
 * Holds one node's settings, namely its serial number, an optional description and the
 * configurations of its channels.
 */
using System.Collections.Generic;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.ZallaVo.Configuration.ProviderConfiguration;

/// <summary>
/// Represents the configuration for a node setting.
/// </summary>
public class Node : SettingsBase
{
    #region Constructors

    public Node()
    {
        // Starts with an empty channel list, so Channels is not null before any channels are
        // added.
        Channels = new List<ChannelConfiguration>();
    }

    public Node(uint serialnumber, List<ChannelConfiguration> channels, string description)
    {
        Serialnumber = serialnumber;
        // Stores the caller's list reference, so later changes to that list show up here.
        Channels = channels;
        Description = description;
    }

    #endregion

    /// <summary>
    /// Identifies Node
    /// </summary>
    [SettingAttribute(0)]
    public uint Serialnumber { get; set; }


    [SettingAttribute("")]
    public string? Description { get; set; }

    [SettingAttribute]
    public List<ChannelConfiguration> Channels { get; set; }
}
