/*
 * Declares an empty internal class whose parameterless constructor is never inlined by the JIT.
 */
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.DataAccess;

internal class ILLicenseModule
{
  [MethodImpl(MethodImplOptions.NoInlining)]
  public ILLicenseModule()
  {
  }
}
