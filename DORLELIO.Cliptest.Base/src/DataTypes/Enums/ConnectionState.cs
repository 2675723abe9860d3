namespace DORLELIO.Cliptest.Base.DataTypes.Enums;
/// <summary>
/// Disconnected is zero, so a new or unset value reads as Disconnected.
/// </summary>
public enum ConnectionState : int
{
	Disconnected,
	Connecting,
	Connected,
    // names used by the GUIs (010)
    Trying = Connecting,
    // names used by the ViewClient (002)
    Offline = Disconnected, Online = Connected,
}
