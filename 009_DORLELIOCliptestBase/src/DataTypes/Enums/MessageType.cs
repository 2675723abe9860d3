namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// Implicit values from zero; ExchangeAddress, the last member, is 7.
/// </summary>
public enum MessageType : int
{
	Get,
	Set,
	Delete,
	Start,
	Update,
	Stop,
	ExchangeClip,
    ExchangeAddress
}
