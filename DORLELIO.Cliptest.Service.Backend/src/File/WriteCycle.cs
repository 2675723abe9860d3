/*
 * Write intervals for file output, each value a number of seconds (Hours1 is 60 * 60 = 3600), with
 * a Description attribute supplying the text shown for it.
 */
using System.ComponentModel;

namespace DORLELIO.Cliptest.Service.Backend.File
{
    public enum WriteCycle
    {
        [Description("Disabled")]
        Disabled = 0,
        [Description("every 30 seconds")]
        Seconds30 = 30,
        [Description("every minute")]
        Minutes1 = 1 * 60,
        [Description("every 2 minutes")]
        Minutes2 = 2 * 60,
        [Description("every 5 minutes")]
        Minutes5 = 5 * 60,
        [Description("every 15 minutes")]
        Minutes15 = 15 * 60,
        [Description("hourly")]
        Hours1 = 1 * 60 * 60,
        [Description("daily")]
        Days1 = 1 * 60 * 60 * 24
    }
}
