using System;
using System.Collections.Generic;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.ZallaVo.Configuration.ActionConfigurations.SetOutputConfiguration;

/// <summary>
/// Describes one output action: a named list of channel states to apply together.
/// </summary>
public class SetOutputConfiguration : SettingsBase
{
    #region Constructors

    public SetOutputConfiguration()
    {
        // Empty list means running the action changes no outputs.
        NodeChannelInfoConfigurations = new List<NodeChannelConfiguration>();
    }

    #endregion

    #region Properties

    /// <summary>
    /// Unique identifier what identifies the action
    /// </summary>
    [SettingAttribute]
    public Guid Id { get; set; }

    /// <summary>
    /// Name of the action
    /// </summary>
    [SettingAttribute("")]
    public string? Name { get; set; }

    /// <summary>
    /// List of nodes and channels to send the output states to
    /// </summary>
    [SettingAttribute]
    public List<NodeChannelConfiguration> NodeChannelInfoConfigurations { get; set; }

    #endregion
}
