/*
 * Holds a clip's state: undefined, pressed, or not pressed.
 */
using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;
public enum ClipState : short
{
	/// <summary>
	/// Undefined is -1, so the default value 0 is Pressed, not Undefined.
	/// </summary>
	[Description("Undefined")] Undefined = -1,
	[Description("Pressed")] Pressed = 0,
	[Description("NotPressed")] NotPressed = 1,
	// state of a routing transmitter (026)
	BATTERY_CHARGE_OK = 2,
}
