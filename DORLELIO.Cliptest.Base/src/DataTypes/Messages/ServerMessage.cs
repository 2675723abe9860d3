using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.DataTypes
{
    /// <summary>
    /// A message of the service (or an eventing provider) with its process action and result.
    /// </summary>
    [Serializable]
    public partial class ServerMessage
    {
        public ProcessActions ProcessAction { get; set; }

        public ResultCode Result { get; set; }

        public string Message { get; set; }

        public ServerMessage()
        {
        }

        public ServerMessage(ProcessActions processAction, ResultCode result, string message)
        {
            ProcessAction = processAction;
            Result = result;
            Message = message;
        }
    }
}
