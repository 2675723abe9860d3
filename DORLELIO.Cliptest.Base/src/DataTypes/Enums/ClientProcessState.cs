/*
 * Tracks a client's test process: idle, starting a test, or running one.
 */
using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum ClientProcessState : short
{
	[Description("Idle")] Idle,
	[Description("TestStarting")] TestStarting,
	[Description("TestRunning")] TestRunning
}
