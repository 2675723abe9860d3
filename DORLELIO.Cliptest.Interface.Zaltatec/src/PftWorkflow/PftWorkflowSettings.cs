namespace DORLELIO.Cliptest.Interface.ZALTATEC.PftWorkflow
{
    using DORLELIO.Library.Settings;

    /// <summary>Provides an wrapper for tester settings required for PftWorkflow</summary>
    [System.Serializable]
    public class PftWorkflowSettings : SettingsBase
    {
        /// <summary>Gets or sets the path to PFT workflow data file</summary>
        [Setting(@"C:\Temp\Settings.ini")]
        public string PathToPftSettingsIni { get; set; }

        /// <summary>Gets or sets the waiting time for CRC generation [s]</summary>
        [Setting(5)]
        public int WaitForCrcGenerationSeconds { get; set; }

        /// <summary>Gets or sets the password repetition input</summary>
        [Setting(3)]
        public int MaxPasswordInputRepetition { get; set; }

        /// <summary>Gets or sets the CRC repetition input</summary>
        [Setting(3)]
        public int MaxCrcInputRepetition { get; set; }

        /// <summary>Gets or sets a value indicating whether PFT workflow is enable</summary>
        [Setting(false)]
        public bool EnablePftWorkflow { get; set; }

        /// <summary>Gets or sets the unique number format</summary>
        [Setting("A[Order]")]
        public string UniqueNumberFormat { get; set; }

        /// <summary>Gets  or sets the option to use copy file instead of moving file</summary>
        [Setting(false)]
        public bool UseCopyToCreateNetworkFile { get; set; }

        /// <summary>Gets or sets the rework identifier.</summary>
        [Setting("15")]
        public string ReworkIdentifier { get; set; }

        /// <summary>Initializes a new instance of the <see cref="PftWorkflowSettings"/> class</summary>
        public PftWorkflowSettings()
        {
        }

        /// <summary>Gets values with default setting values</summary>
        /// <returns>The <see cref="PftWorkflowSettings"/> with default paraters values</returns>
        public static PftWorkflowSettings GetDefaults() => new PftWorkflowSettings
        {
            PathToPftSettingsIni = @"C:\Temp\Settings.ini",
            WaitForCrcGenerationSeconds = 5,
            EnablePftWorkflow = false,
            MaxCrcInputRepetition = 3,
            MaxPasswordInputRepetition = 3,
            UniqueNumberFormat = "A[Order]",
            UseCopyToCreateNetworkFile = false,
            ReworkIdentifier = "15"
        };
    }
}
