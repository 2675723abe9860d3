/*
 * Holds a license name, number and key as compile-time constants in a static class.
 */
namespace DORLELIO.PrintProcessor.Base.Misc
{
    public static class TFormerLicense
    {
        /// <summary>
        /// Const values are baked into calling assemblies at build time, so changing them requires
        /// rebuilding those callers.
        /// </summary>
        public const string LicenseName = "Mem: Sample Licensee Corp";
        public const int LicenseNumber = 1;
        public const string LicenseKey = "YOUR_TFORMER_LICENSE_KEY";
    }
}
