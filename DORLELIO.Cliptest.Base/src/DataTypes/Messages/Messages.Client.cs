// Written for the build (missing from the first commit): requests of the GUIs' SignalR client (011) that the service's session
// processors (043, 045) read. Partial: the lists the answers carry are added by the parts that fill them.
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.DataTypes
{
    [Serializable]
    public partial class SubscribeMessage
    {
        public string ClientId { get; set; }
        public string ClientVersion { get; set; }
        public ClientType ClientType { get; set; }

        public SubscribeMessage()
        {
        }

        public SubscribeMessage(string clientId, string clientVersion, ClientType clientType)
        {
            ClientId = clientId;
            ClientVersion = clientVersion;
            ClientType = clientType;
        }
    }

    [Serializable]
    public partial class TestModesMessage
    {
    }

    [Serializable]
    public partial class PrintProcessorsMessage
    {
    }
}
