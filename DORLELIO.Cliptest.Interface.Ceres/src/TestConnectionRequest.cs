namespace DORLELIO.Cliptest.Interface.Ceres;

/// <summary>
/// Adds nothing and carries only the fields inherited from CeresRequestBase.
/// </summary>
public class TestConnectionRequest:CeresRequestBase
{
}
