// Written for the build: the error codes DrarivexAccess writes into a DRARIVEX head row, missing from the first commit
// (the real numbers are the DRARIVEX database's; these are this project's own).
namespace DORLELIO.Cliptest.Interface.DRARIVEX
{
    public enum ReturnValue
    {
        Aborted = 1,
        RequestNonElectrical = 2,
    }
}
