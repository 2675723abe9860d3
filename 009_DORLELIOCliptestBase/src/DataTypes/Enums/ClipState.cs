using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;
/// <summary>
/// Undefined is -1, so zero, the default, means Pressed rather than Undefined.
/// </summary>
public enum ClipState : short
{
	[Description("Undefined")] Undefined = -1,
	[Description("Pressed")] Pressed = 0,
	[Description("NotPressed")] NotPressed = 1,
	// Names of the same states used by callers of other versions
	Unknown = Undefined, NotUsed = Undefined, UnPressed = NotPressed, Released = NotPressed, Release = NotPressed, Press = Pressed,
	Closed = Pressed, Open = NotPressed, On = Pressed, Off = NotPressed, OPEN = NotPressed, CLOSED = Pressed,
	// names used by the backends (042)
	Only_Test_Successful = Pressed, Only_Displaytest_Successful = NotPressed, N_A = Undefined, Locked = Pressed, Good = NotPressed, Ok = NotPressed, Bad = Pressed, Low = Pressed,
	// state of a routing transmitter (026)
	BATTERY_CHARGE_OK = 2,
}
