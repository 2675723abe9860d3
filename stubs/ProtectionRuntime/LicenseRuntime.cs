// Stand-in for the protector's licence runtime that ILLicenseModule starts: there is no protector here, so
// there is nothing to initialise. It passes no licence check (the LicenseManager's checks stay in force).
namespace DORLELIO.CaptutEnforcement.Service
{
    public sealed class LicenseRuntime
    {
        public static LicenseRuntime Instance { get; } = new LicenseRuntime();

        public void Initialize()
        {
        }
    }
}
