namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// Implicit values from zero; inserting a member shifts every later number.
/// </summary>
public enum ClientMessageType : int
{
	Simulation,
	Timeout,
	OperatorLogin,
	OperatorLogout,
    // names used by the SignalR client (011), which sends a logout (an empty operator name) as Unkown
    ClientMessageService = OperatorLogin, Unkown = OperatorLogout,
    // names used by the SignalR hub (045)
    Login = OperatorLogin, Logout = OperatorLogout,
}
