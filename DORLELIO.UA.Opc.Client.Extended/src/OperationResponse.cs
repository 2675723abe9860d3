using System;
using DORLELIO.UA.Opc.Client.Extended.Enums;

namespace DORLELIO.UA.Opc.Client.Extended
{
    /// <summary>
    /// Status of an operation and its data (a read value); from an exception, UNKNOWN_ERROR with its message.
    /// </summary>
    public class OperationResponse
    {
        public OperationStatus OperationStatus { get; }
        public string OperationData { get; }

        public OperationResponse(OperationStatus operationStatus, string operationData = null)
        {
            OperationStatus = operationStatus;
            OperationData = operationData;
        }

        public OperationResponse(Exception exception) : this(OperationStatus.UNKNOWN_ERROR, exception.Message)
        {
        }
    }
}
