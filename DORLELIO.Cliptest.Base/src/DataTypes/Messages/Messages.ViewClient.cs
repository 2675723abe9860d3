using System;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.DataTypes
{
    // Members the ViewClient (002) uses.
    public partial class UserInteractionMessage
    {
        public OperatorGroups Group { get; set; }
        public LoginDialogSources Source { get; set; }
        public bool ShowScanInformation { get; set; }

        /// <summary>A request is due once its time has come.</summary>
        public bool DoOnSchedule => RequestedAt <= DateTime.Now;

        public UserInteractionMessage(RequestActions requestAction, string data, OperatorGroups group, LoginDialogSources source, bool showScanInformation)
            : this(requestAction, new XElement(nameof(Data), data))
        {
            Group = group;
            Source = source;
            ShowScanInformation = showScanInformation;
        }
    }
}

namespace DORLELIO.Cliptest.Base.ClientSettings
{
    public partial class ScannerMessageSetting
    {
        /// <summary>Name of the scan code sequence the setting belongs to (002).</summary>
        public string SequenceName { get; set; }
    }
}
