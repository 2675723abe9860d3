namespace DORLELIO.PrintProcessor.Base.DataTypes.Enums
{
    public enum LogLevels
    {
        Trace,
        Debug,
        Verbose,
        Info,
        Warn,
        Error,
        Fatal,
    }

    /// <summary>Database layout found by Misc.DatabaseContext.</summary>
    public enum DatabaseContext
    {
        None,
        COM_PRT,
        DORLELIO_PrintProcessor_1,
    }

    /// <summary>Status of a print job as written back to the database.</summary>
    public enum PrintStatuses
    {
        Success = 0,
        Error = 1,
        CanceledDueToTimeout = 2,
        ContainsNoPages = 3,
        PrintProcessorNotInstalled = 4,
    }

    /// <summary>Error of a request; numbered as PrintStatuses, whose values the database texts name by it.</summary>
    public enum ErrorCode
    {
        Success = 0,
        Unknown = 1,
        CanceledDueToTimeout = 2,
        ContainsNoPages = 3,
        PrintProcessorNotInstalled = 4,
        NoError = Success,
    }

    /// <summary>Padding of RFID memory data to whole bytes or words (Misc/RfidHelper of the service).</summary>
    public enum Padding
    {
        PadWithZeroes,
        TruncateRemainingBits,
        VDA5500UmPad,
        Vda5500EpcPad,
        X0 = PadWithZeroes,
    }
}
