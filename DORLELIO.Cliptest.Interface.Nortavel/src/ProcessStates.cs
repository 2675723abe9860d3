/*
 * Enumerates process stages, from idle through start and completion requests.
 */
namespace DORLELIO.Cliptest.Interface.Nortavel
{    public enum ProcessStates
    {
        Idle,
        StartRequested,
        StartConfirmed,
        InProcess,
        CompleteRequested
    }
}
