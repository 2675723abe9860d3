/*
 * Declares an initialization flag and a non-inlined Initialize method whose body is empty, so
 * calling it changes no state.
 */
using System.Runtime.CompilerServices;

namespace RuntimeSupport;

internal class RuntimeGuard
{
	private static bool isInitialized;

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static void Initialize()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public RuntimeGuard()
	{
	}
}
