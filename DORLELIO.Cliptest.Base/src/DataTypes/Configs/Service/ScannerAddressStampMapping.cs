/*
 * Settings object holding three strings, a prefix plus to-client and from-client values, each
 * marked with a Setting attribute.
 */
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
public partial class ScannerAddressStampMapping : SettingsBase
{
    public ScannerAddressStampMapping()
    {
        // Empty constructor.
    }

    [Setting("")]
    public string Prefix { get; set; }

    [Setting("")]
    public string ToClient { get; set; }

    [Setting("")]
    public string FromClient { get; set; }
}
