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
    // names used by the SignalR client (011)
    ClientMessageService = OperatorLogin, Unkown = OperatorLogout + 1,
    // names used by the SignalR hub (045)
    Login = OperatorLogin, Logout = OperatorLogout,
}
