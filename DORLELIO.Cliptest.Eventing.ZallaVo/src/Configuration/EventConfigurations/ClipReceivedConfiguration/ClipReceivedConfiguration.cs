using System;
using System.Collections.Generic;
using DORLELIO.Cliptest.Eventing.ZallaVo.Configuration.ActionConfigurations.SetOutputConfiguration;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.ZallaVo.Configuration.EventConfigurations.ClipReceivedConfiguration;

/// <summary>
/// Class for the clip received configuration
/// </summary>
public class ClipReceivedConfiguration : SettingsBase
{
    #region Constructors

    public ClipReceivedConfiguration()
    {
        // Empty list means a received clip switches no channels.
        NodeChannelInfoConfigurations = new List<NodeChannelConfiguration>();
    }

    #endregion

    /// <summary>
    /// Unique identifier what identifies the event
    /// </summary>
    [SettingAttribute]
    public Guid Id { get; set; }

    /// <summary>
    /// The name of the event
    /// </summary>
    [SettingAttribute("")]
    public string? Name { get; set; }

    /// <summary>
    /// The configuration of the nodes and the channels to execute
    /// </summary>
    [SettingAttribute]
    public List<NodeChannelConfiguration> NodeChannelInfoConfigurations { get; set; }
}
