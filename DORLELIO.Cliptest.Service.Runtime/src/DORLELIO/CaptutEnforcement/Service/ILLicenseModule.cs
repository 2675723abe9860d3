/*
 * Creating an instance initializes the shared license runtime, and the two static helpers return
 * the constants true and false.
 */
using System.Runtime.CompilerServices;
namespace DORLELIO.CaptutEnforcement.Service
{
    internal class ILLicenseModule
    {
        #region ... Constructors   ...
        /// <summary>
        /// The JIT must not inline this constructor, so it keeps its own call frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ILLicenseModule() => LicenseRuntime.Instance.Initialize();
        #endregion ... Constructors   ...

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
