// Written for the build (missing from the first commit): constructors and small members that 002's callers use, from those callers.
using System.Reflection;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.ViewClient.GUI.Localization
{
    public partial class LocalizeManager
    {
        public LocalizeManager() : base(Assembly.GetExecutingAssembly().GetName().Name,
            (m, e) => Logger.Log(LogLevels.Trace, m, e), (m, e) => Logger.Log(LogLevels.Info, m, e), (m, e) => Logger.Log(LogLevels.Error, m, e)) { }

        // the key of a text is the name of its property (its getter is get_<name>)
        private static string GetTranslationKey(MethodBase getter) => getter.Name.StartsWith("get_") ? getter.Name.Substring(4) : getter.Name;
    }
}
