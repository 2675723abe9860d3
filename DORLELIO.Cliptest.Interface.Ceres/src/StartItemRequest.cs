namespace DORLELIO.Cliptest.Interface.Ceres;

/// <summary>
/// Adds a Board to the shared fields of CeresRequestBase.
/// </summary>
public class StartItemRequest : CeresRequestBase
{
    public Board Board { get; set; }
}
