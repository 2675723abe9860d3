/*
 * Holds the provider's persisted settings: gateway host and ports, the node list, and the
 * per-action and per-event configuration lists. The constructor sets a host value and gives every
 * list an empty instance.
 */
using DORLELIO.Cliptest.Eventing.ZallaVo.Configuration.ActionConfigurations.SetOutputConfiguration;
using DORLELIO.Cliptest.Eventing.ZallaVo.Configuration.EventConfigurations.ClipReceivedConfiguration;
using DORLELIO.Cliptest.Eventing.ZallaVo.Configuration.ProviderConfiguration;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.ZallaVo;

public class ProviderConfiguration : SettingsBase
{
    [Setting("")] public string Host { get; set; }

    [Setting(51515)] public int Port { get; set; }

    /// <summary>
    /// Local port the gateway sends to (0: same as Port).
    /// </summary>
    [Setting(0)] public int LocalPort { get; set; }

    [Setting] public List<Node> Nodes { get; set; }

    /// <summary>
    /// ActionSetOutput's SaveSettings and Update read and replace entries here by Id.
    /// </summary>
    [Setting] public List<SetOutputConfiguration> SetOutputConfigurations { get; set; }

    [Setting] public List<ClipReceivedConfiguration> ClipReceivedConfigurations { get; set; }

    [Setting] public List<DefaultConfiguration> DefaultConfigurations { get; set; }

    /// <summary>
    /// Lists start empty rather than null, so callers can add to them or search them straight away.
    /// </summary>
    public ProviderConfiguration()
    {
        Host = "192.168.1.10";
        Nodes = new List<Node>();
        DefaultConfigurations = new List<DefaultConfiguration>();
        SetOutputConfigurations = new List<SetOutputConfiguration>();
        ClipReceivedConfigurations = new List<ClipReceivedConfiguration>();
    }
}
