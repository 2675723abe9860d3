/*
 * Declares a static flag and two non-inlined entry points, Initialize and Verify, which perform no
 * work when called.
 */
using System.Runtime.CompilerServices;
using DORLELIO.Cliptest.Base.Interfaces;

namespace DORLELIO.Cliptest.Base.Runtime
{
	internal class RuntimeGuard
	{
		private static bool enabled;

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Initialize()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void Verify(string path)
		{
		}
	}
}
