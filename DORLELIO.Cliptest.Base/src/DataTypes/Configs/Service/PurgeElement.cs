/*
 * Settings object pairing a purge element type with an active flag, each property marked with a
 * Setting attribute.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
public partial class PurgeElement : SettingsBase
{
    public PurgeElement(PurgeElementTypes type)
        : this(type, false)
    {
        // Empty constructor.
    }

    /// <summary>
    /// Defaults to Unconfigured and, like the other constructor, passes false as the second
    /// argument of the chained constructor.
    /// </summary>
    public PurgeElement()
        :
        this(PurgeElementTypes.Unconfigured, false)
    {
        // Empty constructor.
    }

    [Setting(PurgeElementTypes.Unconfigured)]
    public PurgeElementTypes Type { get; set; }

    [Setting(false)]
    public bool IsActive { get; set; }
}
