namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// ALL is -1, so it lies outside the NIO 0 and IO 1 results.
/// </summary>
public enum EventingTestResult : int
{
	ALL = -1,
	NIO = 0,
	IO = 1,
	NONE = ALL,
    // names used by the ViewClient (002)
    Tests = 100,
}
