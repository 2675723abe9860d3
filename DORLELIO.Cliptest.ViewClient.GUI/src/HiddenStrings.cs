// The obfuscated build's hidden-string tables: nothing is decoded here;
// each lookup answers a neutral placeholder built from its index.
namespace AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO
{
    internal static class LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ
    {
        internal static string MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(int index) => $"[hidden string {index}]";

        // the obfuscator's bool table answers false (as 043's)
        internal static bool DMOLFEEJAIOMJPJGAJDKFHLEAJMMLPHKBCMA(int index) => false;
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

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    internal sealed class EncodedStrings
    {
        internal static EncodedStrings Instance { get; } = new EncodedStrings();

        internal string GetString(int index) => $"[hidden string {index}]";
    }
}
