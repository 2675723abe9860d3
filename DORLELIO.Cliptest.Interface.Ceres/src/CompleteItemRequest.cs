/*
 * Extends the shared request fields with a ProcessInfo block named Process.
 */
namespace DORLELIO.Cliptest.Interface.Ceres;

public class CompleteItemRequest : CeresRequestBase
{
    public ProcessInfo Process { get; set; }
}
