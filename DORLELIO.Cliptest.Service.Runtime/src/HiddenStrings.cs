// Hidden-string tables of the protected build: nothing is decoded; each index answers a neutral
// placeholder, and the obfuscator's bool table answers false.
namespace FFMGBLPLHCFAIEGJMGOENGACIKNLKCMMMMNF
{
    public static class COBPOEJDOJKNKNPENCNCBJLFPGOIBDIHLEEN
    {
        public static string EBMKGLMPHJOFJCALLNLOADCFCNBEHIJPPNKH(int index) => $"HiddenString#{index}";

        public static bool ILKNEOHFJGCOCPONIEEKFBHJENELNMAHDDEG(int index) => false;
    }
}

namespace DMMEBDKNIKBNFBIPBGBADKCPABBIFCNLMOFM
{
    public static class JIHAJBEINKIMNALEEDNBPFFJNFDKPCKMLCEL
    {
        public static string CLEKIIDBFGMDMBDDBJAPDKGIDMFBLLOAFFGD(int index) => $"HiddenString#{index}";
    }
}

namespace DORLELIO.Cliptest.Service.Runtime
{
    public sealed class ProtectedStrings
    {
        public static ProtectedStrings Instance { get; } = new ProtectedStrings();

        public string GetString(int index) => $"HiddenString#{index}";
    }
}
