// Written for the build (missing from the first commit): the members of the service configuration that the Service
// Configurator (044) edits and nobody had written yet, and the other names it uses for members that exist.
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Base.DataTypes.Configs.Service
{
    public partial class AppConfigService
    {
        [Setting("")]
        public string UpdateDirectory { get; set; }

        [Setting(0)]
        public int ClientCommunicationDelayMs { get; set; }

        [Setting(50182)]
        public int WcfHttpPort { get; set; }

        [Setting(false)]
        public bool DisableWcfHttp { get; set; }

        [Setting("")]
        public string Password { get; set; }
    }

    public partial class PrintProcessorMapping
    {
        public bool IsEnabled { get => Enabled; set => Enabled = value; }
    }

    public partial class ScannerAddressStampMapping
    {
        public ScannerAddressStampMapping(string prefix, string toClient, string fromClient)
        {
            Prefix = prefix;
            ToClient = toClient;
            FromClient = fromClient;
        }
    }

    public partial class PurgeConfiguration
    {
        public PurgeConfiguration()
        {
        }

        public PurgeConfiguration(int interval, int maxEntryAge, PurgeStartTypes startType)
        {
            Interval = interval;
            MaxEntryAge = maxEntryAge;
            StartType = startType;
            Elements = new List<PurgeElement>();
        }
    }
}

namespace DORLELIO.Cliptest.Base.ClientSettings
{
    using DORLELIO.Library.Settings;

    public partial class ReceiverSetting
    {
        [Setting(true)]
        public bool IsEnabled { get; set; } = true;
        [Setting]
        public bool IsReceiving { get; set; }
    }
}
