namespace DORLELIO.UA.Opc.Client.Extended.Enums
{
    public enum OperationStatus
    {
        SUCCESS = 0,
        UNKNOWN_ERROR = 1,
        DEVICE_NOT_READY = 2,
        // names of the callers (020)
        Success = SUCCESS,
        Good = SUCCESS
    }

    /// <summary>Node classes of the browsed nodes (names as Opc.Ua.NodeClass, Unknown for Unspecified).</summary>
    public enum NodeTypes
    {
        Unknown,
        Object,
        Variable,
        Method,
        ObjectType,
        VariableType,
        ReferenceType,
        DataType,
        View
    }
}
