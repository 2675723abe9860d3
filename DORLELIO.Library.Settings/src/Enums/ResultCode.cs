/*
 * Outcome flags for settings operations; Success is zero, meaning no flag set.
 */
using System;

namespace DORLELIO.Library.Settings.Enums
{
    [Flags]
    public enum ResultCode
    {
        Success = 0,
        DefaultValueApplied = 1,
        Error = 2,
        MigrationRequired = 4,
    }
}
