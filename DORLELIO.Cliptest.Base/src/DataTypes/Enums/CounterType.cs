namespace DORLELIO.Cliptest.Base.DataTypes.Enums;
/// <summary>
/// Implicit values from zero; Session is the default member.
/// </summary>
public enum CounterType : int
{
    Session,
    User,
    Client,
    SessionCounter = Session, UserCounter = User, SerialCounter = Client,
    // names used by the ViewClient (002)
    Global = 100,
}
