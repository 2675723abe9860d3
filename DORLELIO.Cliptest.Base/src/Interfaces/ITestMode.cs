using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;


namespace DORLELIO.Cliptest.Base.Interfaces;

public interface ITestMode
{
    string Name { get; }

    string Description { get; }

    bool ClipStatusHistoryNeeded { get; }

    /// <summary>
    /// Computes the following state from the current state, the clip and the test type.
    /// </summary>
    ClipTestState GetNextState(ClipState state, Clip clip, TestType testType);

    /// <summary>
    /// latencyPeriod is passed through with the clip when the initial state is built.
    /// </summary>
    ClipTestState GetInitialState(Clip clip, int latencyPeriod);

    // Names of callers of other versions (043): a loaded test mode is enabled; recording the clip status is
    // what its history needs.
    bool IsEnabled => true;

    bool RecordClipStatus => ClipStatusHistoryNeeded;

    bool IsExpectedOperatorRequired() => ClipStatusHistoryNeeded;
}
