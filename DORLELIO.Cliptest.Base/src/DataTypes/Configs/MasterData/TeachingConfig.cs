using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Base.DataTypes.Configs.MasterData;

/// <summary>
/// Configurationsklasse für die Konfiguration der App
/// </summary>
public class TeachingConfig : SettingsBase
{
    /// <summary>
    /// Gets or sets the min press duration.
    /// </summary>
    /// <value>
    /// The min press duration.
    /// </value>
    [Setting(0)]
    public int MinPressDuration { get; set; }

    /// <summary>
    /// Gets or sets the max press duration.
    /// </summary>
    /// <value>
    /// The max press duration.
    /// </value>
    [Setting(3600)]
    public int MaxPressDuration { get; set; }

    /// <summary>
    /// Gets or sets the min press count.
    /// </summary>
    /// <value>
    /// The min press count.
    /// </value>
    [Setting(2)]
    public int MinPressCount { get; set; }

    /// <summary>
    /// Gets or sets the press count timeout.
    /// </summary>
    /// <value>
    /// The press count timeout.
    /// </value>
    [Setting(60)]
    public int PressCountTimeout { get; set; }
}
