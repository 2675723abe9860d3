/*
 * Resolves metadata tokens into runtime type and field handles against the first module of this
 * assembly, and offers helpers that return constant true or false.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace DORLELIO.Cliptest.Base.Runtime.Metadata
{
	internal class MetadataTokenResolver
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RuntimeTypeHandle ResolveTypeHandle(int token)
		{
			return MetadataTokenResolver.CurrentModule.GetRuntimeTypeHandleFromMetadataToken(token);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static RuntimeFieldHandle ResolveFieldHandle(int token)
		{
			return MetadataTokenResolver.CurrentModule.GetRuntimeFieldHandleFromMetadataToken(token);
		}

		/// <summary>
		/// Set once when the class is first initialized, so every token passed to both resolvers is
		/// read relative to this single module.
		/// </summary>
		internal static ModuleHandle CurrentModule = typeof(MetadataTokenResolver).Assembly.GetModules()[0].ModuleHandle;

		internal static bool AlwaysTrue()
		{
			return true;
		}

		internal static bool AlwaysFalse()
		{
			return false;
		}
	}
}
