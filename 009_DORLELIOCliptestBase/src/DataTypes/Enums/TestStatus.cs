namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// Created is 0 and therefore the default value.
/// </summary>
public enum TestStatus
{
    Created, 

    Idle,

    Running,

    Finishing,

    Finished,
}
