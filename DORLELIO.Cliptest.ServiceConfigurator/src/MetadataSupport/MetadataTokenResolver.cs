/*
 * Turns integer metadata tokens into runtime type and field handles, looked up in the first module
 * of the assembly holding this class, and offers two predicates returning fixed results.
 */
using System;
using System.Runtime.CompilerServices;

namespace MetadataSupport;

internal class MetadataTokenResolver
{
	/// <summary>
	/// Resolved once when the type initializes, so every token passed to the resolvers must come
	/// from this module.
	/// </summary>
	internal static ModuleHandle Module = typeof(MetadataTokenResolver).Assembly.GetModules()[0].ModuleHandle;

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static RuntimeTypeHandle ResolveTypeHandle(int token)
	{
		return Module.GetRuntimeTypeHandleFromMetadataToken(token);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	internal static RuntimeFieldHandle ResolveFieldHandle(int token)
	{
		return Module.GetRuntimeFieldHandleFromMetadataToken(token);
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public MetadataTokenResolver()
	{
	}

	internal static bool AlwaysTrue()
	{
		return true;
	}

	internal static bool AlwaysFalse()
	{
		return false;
	}
}
