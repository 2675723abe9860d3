// Written for the build: the bookmarks of the simulated facility responses (NonJitWorkplaceHandler.SimulateCommunication),
// missing from the first commit, from the handler's switch.
namespace DORLELIO.Cliptest.Interface.NonJIT.OpcUA
{
    public enum SimulationBookmarks
    {
        FacilityName,
        Workplace,
        OrderVariant,
        OrderNumber,
        ProcessId,
        TestType,
        Board,
    }
}
