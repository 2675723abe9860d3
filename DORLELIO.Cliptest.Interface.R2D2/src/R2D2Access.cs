/*
 * Keeps one shared ElectricalTester, built on the first read of Instance and kept until
 * ReleaseInstance forgets it.
 */
using LORLEDOR.R2D2;

namespace DORLELIO.Cliptest.Interface.R2D2
{
    public static class R2D2Access
    {
        private static ElectricalTester _instance;

        public static ElectricalTester Instance
        {
            get
            {
                return _instance ?? (_instance = new ElectricalTester());
            }
        }

        public static void ReleaseInstance(string reason)
        {
            if (_instance == null) return;

            // The next Instance read then constructs a fresh tester.
            _instance = null;
        }
    }
}
