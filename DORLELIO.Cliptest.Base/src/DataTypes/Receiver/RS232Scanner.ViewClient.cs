using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

// What the ViewClient (002) calls on scans besides the receivers: one scan decoded, a scanner message built by hand.
namespace DORLELIO.Cliptest.Base.DataTypes.Receiver
{
    // the ViewClient's ScannerOperations holds its scanners as IScanner
    public partial class RS232Scanner : Interfaces.IScanner
    {
        public string Name { get; set; }
        public ScannerTypes Type => ScannerTypes.RS232;
        public System.Xml.Linq.XElement GetInfo() => new System.Xml.Linq.XElement(nameof(RS232Scanner), new System.Xml.Linq.XAttribute(nameof(Name), Name ?? string.Empty));

        public static ScannerMessage DecodeMessage(string data, ScannerMessageConfiguration configuration, int addressStampingLength = 0) =>
            ProtocolDecoder.ScannerDecoder.DecodeMessage(data, configuration, addressStampingLength);

        // true when the scan matched a configured scanner message
        public static bool TryDecodeMessage(string data, ScannerMessageConfiguration configuration, int addressStampingLength, out ScannerMessage message)
        {
            message = DecodeMessage(data, configuration, addressStampingLength);
            return message.MessageType != ScannerMessageType.Unknown;
        }
    }
}

namespace DORLELIO.Cliptest.Base.DataTypes
{
    public partial class ScannerMessage
    {
        public ScannerMessage() { }
        public ScannerMessage(DateTime timestamp, string data, ScannerMessageType messageType, string workplace)
        {
            Timestamp = timestamp;
            Data = data;
            RawData = data;
            MessageType = messageType;
            Workplace = workplace;
        }

        public DateTime Timestamp { get; set; }
    }

    // texts of the authentication scans the ViewClient sends
    public static class AuthenticationMessages
    {
        public const string LOGGED_OUT = nameof(LOGGED_OUT);
    }
}
