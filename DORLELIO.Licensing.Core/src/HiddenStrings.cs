// The obfuscated build's hidden-string tables: nothing is decoded here;
// each lookup answers a neutral placeholder built from its index.
namespace AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO
{
    internal static class LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ
    {
        internal static string MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(int index) => $"[hidden string {index}]";
    }
}

namespace DFOIOELIAOOOMAFBOJHMKEADJPGAKEHEHNMP
{
    internal static class INDMGCNBBMNKKLCALEFBNHNGJBMHKOHGGLGI
    {
        /// <summary>Start-up hook of the string tables: there is nothing to set up.</summary>
        internal static void SLV0fFIsptsZtjvFft17()
        {
        }
    }
}

namespace DORLELIO.Licensing.Core
{
    internal static class strings
    {
        internal static string ClickNumber(int index) => AEJAIMBKOPEFNKNKOIAJIBFLPHABCCIOBHPO.LKINAKNNCECPAMLFNGKCDIOIHLOIPFDBJBPJ.MCLNNPJNJKMBIJPLKJFGNADAPHLEPCDIPKFD(index);
    }
}

namespace Placeholders
{
    internal static class PlaceholderHooks
    {
        internal static void DoNothing()
        {
        }
    }
}
