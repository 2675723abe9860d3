/*
 * Status of an eventing test, from Created (0) to Finished (4); All is -1.
 */
namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

public enum EventingTestStatus : int
{
    All = -1,
    Created = 0,
    Idle = 1,
    Running = 2,
    Finishing = 3,
    Finished = 4,
    FINISHED = Finished,
}
