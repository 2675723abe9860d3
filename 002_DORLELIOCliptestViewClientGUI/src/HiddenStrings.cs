// The obfuscated build's hidden-string tables (PLAN.md, "Hidden strings"): nothing is decoded here;
// each lookup answers a neutral placeholder built from its index.
namespace AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO
{
    internal static class LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ
    {
        internal static string MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(int index) => $"[hidden string {index}]";

        // opaque predicate of the obfuscator: its callers only go on as written when it holds for even indexes
        internal static bool DMOLFEEJAIOMJPJGAJDKFHLEAJMMLPHKBCMA(int index) => index % 2 == 0;
    }
}

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    internal static class EBNPIADLJOJGOLFPGPPLDLDHIEJCPKEEDDBC
    {
        internal static readonly object AFINHIDJFCMILIODJBLMFGKBOPFLLGIOBFDA = new object();
    }

    internal static class LocalizationManager
    {
        internal static string GetUIResource(int index, object table) => $"[hidden string {index}]";
    }
}
