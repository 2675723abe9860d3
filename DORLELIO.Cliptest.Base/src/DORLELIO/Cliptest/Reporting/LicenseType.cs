/*
 * Declares an empty abstract base type that only subclasses can construct.
 */
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.Reporting;

public abstract class LicenseType
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	protected LicenseType()
	{
	}
}
