/*
 * When a purge runs: never, at the next start, at every start, at every close, periodically, or by
 * trigger.
 */
using System.ComponentModel;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;
public enum PurgeStartTypes : int
{
    [Description("Disabled")] Disabled,
    [Description("Run purge on next start")] NextStart,
    [Description("Run purge on every start")] EveryStart,
    [Description("Run purge on every close")] EveryClose,
    [Description("Run purge periodical")] Periodic,
    /// <summary>
    /// ByTrigger (5) carries no Description.
    /// </summary>
    ByTrigger,
    Once = NextStart, AtStart = EveryStart, AtEnd = EveryClose, Interval = Periodic,
}
