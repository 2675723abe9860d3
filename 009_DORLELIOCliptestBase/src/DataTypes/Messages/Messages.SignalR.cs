using System;
using System.Collections.Generic;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.DataTypes
{
    /// <summary>
    /// Operator login/logout and other client notices sent to the service (045 hub, 011 Communication).
    /// </summary>
    [Serializable]
    public partial class ClientMessage
    {
        public string Message { get; set; }
        public ClientMessageType Type { get; set; }

        public ClientMessage()
        {
        }

        public ClientMessage(string message, ClientMessageType type)
        {
            Message = message;
            Type = type;
        }
    }

    /// <summary>
    /// Boards to initialize (045 hub, ProcessActions.InitializeBoard).
    /// </summary>
    [Serializable]
    public partial class InitializeBoardMessage
    {
        public List<Guid> BoardIds { get; set; } = new List<Guid>();
    }
}
