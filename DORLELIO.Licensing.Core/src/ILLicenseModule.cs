/*
 * Declares an internal class whose constructor only calls PlaceholderHooks.DoNothing.
 */
using System.Runtime.CompilerServices;
using Placeholders;

internal class ILLicenseModule
{
    /// <summary>
    /// NoInlining keeps this constructor from being inlined into callers.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ILLicenseModule()
    {
        PlaceholderHooks.DoNothing();
    }
}
