namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// Default is zero, so an unset destination equals Default.
/// </summary>
public enum LogDestination : int
{
    Default,
    ClipReceiving,
    ClientCommunication,
    Purge,
    ProductionServer,
    Backend,
    Eventing,
    Licensing,
    Printing,
    Web,
}
