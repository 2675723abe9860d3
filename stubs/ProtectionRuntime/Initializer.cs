// Stand-in for the code protector's runtime that the generated Settings class starts: there is no protector
// here, so there is nothing to initialise. It passes no licence check.
namespace ProtectionRuntime
{
    public static class Initializer
    {
        public static void Initialize()
        {
        }
    }
}
