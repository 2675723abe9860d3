/*
 * Gives the client settings a processing part, holding the workplace and test options, and a
 * scanner message configuration. Each is initialized on construction, so a newly built
 * ClientSettings starts with neither of them null.
 */
namespace DORLELIO.Cliptest.Base.ClientSettings
{
    // Members of the client settings that the production interfaces read.
    public partial class ClientSettings
    {
        public ProcessingSettings Processing { get; set; } = ProcessingSettings.GetDefaults();
        public ScannerMessageConfiguration ScannerMessageConfiguration { get; set; } = new ScannerMessageConfiguration();
    }

    [Serializable]
    public partial class ProcessingSettings
    {
        public string Workplace { get; set; }
        public TestSettings TestSetting { get; set; } = new TestSettings();

        public static ProcessingSettings GetDefaults() => new ProcessingSettings();
    }

    [Serializable]
    public partial class TestSettings
    {
        public bool StartEmptyTestAfterCliptest { get; set; }
    }
}
