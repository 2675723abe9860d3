using System.ComponentModel;

namespace DORLELIO.Cliptest.Service.Backend.Base
{
    /// <summary>
    /// this is not a TimeSpan because no one can be sure what is write in config file...
    /// </summary>
    public enum WriteCycle
    {
        /// <summary>
        /// Values are seconds, e.g. Minutes5 = 300 matches the default Setting(300); 0 disables
        /// writing. Description text is for display only.
        /// </summary>
        [Description("Disabled")]
        Disabled = 0,
        [Description("every 30 seconds")]
        Seconds30 = 30,
        [Description("every minute")]
        Minutes1 = 60,
        [Description("every 2 minutes")]
        Minutes2 = 120,
        [Description("every 5 minutes")]
        Minutes5 = 300,
        [Description("every 15 minutes")]
        Minutes15 = 900,
        [Description("hourly")]
        Hours1 = 3600,
        [Description("daily")]
        Days1 = 86400
    }
}
