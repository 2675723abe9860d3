/*
 * Names the OPC UA node classes. Every non-zero value is a distinct power of two, so the values
 * combine as bit masks.
 */
namespace DORLELIO.Library.BlazorComponents.OPCUA.OpcUaBrowser
{
    public enum NodeTypes
    {
        Unspecified = 0,
        Object = 1,
        Variable = 2,
        Method = 4,
        ObjectType = 8,
        VariableType = 16,
        ReferenceType = 32,
        DataType = 64,
        View = 128
    }
}
