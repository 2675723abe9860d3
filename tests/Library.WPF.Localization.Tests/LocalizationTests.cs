/*
 * Checks that a LocalizationManager subclass answers each text property with its
 * DefaultTranslation text until a language is set. After SetLanguage("de") it takes the text from
 * an XLIFF 2.0 file named after the application under
 * ProgramDataProductDirectory/Localization/Translations, and falls back to the default where the
 * file has no unit. A second manager then shows what the first run wrote back to disk. Errors are
 * collected through the constructor's callback, and the test requires that none occur.
 */
using System.IO;
using DORLELIO.Library.WPF.Localization;
using DORLELIO.Library.WPF.Localization.Attributes;

namespace Cliptest.Tests
{
    public class LocalizationTests
    {
        class LocalizeManager : LocalizationManager
        {
            /// <summary>
            /// "TestApp" is the name the translation files use (TestApp.de.xlf, file id TestApp);
            /// every error message goes into the caller's list.
            /// </summary>
            public LocalizeManager(List<string> errors) : base("TestApp", null, null, (msg, ex) => errors.Add(msg)) { }

            [DefaultTranslation("Start", "Buttons")]
            public string TextStart { get { return GetText("TextStart"); } }

            [DefaultTranslation("Stop", "Buttons", "Stops the test")]
            public string TextStop { get { return GetText("TextStop"); } }
        }

        [Fact]
        public void XliffFileIsLoadedAndKeyLookedUpInTwoLanguages()
        {
            var root = Directory.CreateTempSubdirectory().FullName;
            // ProgramDataProductDirectory is static, so the old value is saved and put back in
            // finally for later tests.
            var oldRoot = LocalizationManager.ProgramDataProductDirectory;
            try
            {
                // the backend's settings and (by default) its translations folder lie under this folder
                LocalizationManager.ProgramDataProductDirectory = root;
                var docs = Directory.CreateDirectory(Path.Combine(root, "Localization", "Translations")).FullName;
                // Only TextStart of group Buttons has a German target; TextStop is left out to
                // exercise the fallback.
                File.WriteAllText(Path.Combine(docs, "TestApp.de.xlf"), """
                    <xliff xmlns="urn:oasis:names:tc:xliff:document:2.0" version="2.0" srcLang="en" trgLang="de">
                      <file id="TestApp"><group id="Buttons"><unit id="TextStart"><segment><source>Start</source><target>Starten</target></segment></unit></group></file>
                    </xliff>
                    """);
                var errors = new List<string>();

                var manager = new LocalizeManager(errors);
                // No language is set yet, so the default text is returned.
                Assert.Equal("Start", manager.TextStart);
                manager.SetLanguage(manager.GetLanguages().Single(l => l.Key == "de"));
                Assert.Equal("Starten", manager.TextStart);
                // With no German unit, the DefaultTranslation text "Stop" is used.
                Assert.Equal("Stop", manager.TextStop);

                // the first run wrote the English file and added TextStop to the German one: both read back
                Assert.True(File.Exists(Path.Combine(docs, "TestApp.en.xlf")));
                // A new manager reads only what is on disk, so this shows the files the first
                // manager wrote.
                manager = new LocalizeManager(errors);
                // Order() makes the check independent of the order the languages are found in.
                Assert.Equal(new[] { "de", "en" }, manager.GetLanguages().Select(l => l.Key).Order());
                manager.SetLanguage(manager.GetLanguages().Single(l => l.Key == "de"));
                Assert.Equal("Starten", manager.TextStart);
                Assert.Empty(errors);
            }
            finally
            {
                LocalizationManager.ProgramDataProductDirectory = oldRoot;
                Directory.Delete(root, true);
            }
        }
    }
}
