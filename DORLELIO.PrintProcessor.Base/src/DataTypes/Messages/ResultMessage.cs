/*
 * Carries the outcome of a request: a result code, a message and an error code.
 */
using System;
using DORLELIO.PrintProcessor.Base.DataTypes.Enums;

namespace DORLELIO.PrintProcessor.Base.DataTypes.Messages
{
    [Serializable]
    public class ResultMessage
    {
        public ResultCode Code { get; set; }

        public string Message { get; set; }

        public ErrorCode ErrorCode { get; set; }

        public ResultMessage()
        {
        }

        public ResultMessage(ResultCode code, string message = "", ErrorCode? errorCode = null)
        {
            Code = code;
            Message = message;
            // Without an explicit error code, one is derived: Success maps to ErrorCode.Success,
            // and any other code maps to Unknown.
            ErrorCode = errorCode ?? (code == ResultCode.Success ? ErrorCode.Success : ErrorCode.Unknown);
        }
    }
}
