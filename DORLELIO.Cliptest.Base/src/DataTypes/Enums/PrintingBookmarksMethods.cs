/*
 * Turns a PrintingBookmarks value into display text by reading it from one data source: a
 * DateTime, a ScannerMessage, a Test, a Clip, a CriticalEvent or a ClientScanContainer. Each
 * source has a GetValue extension overload, and the compiler chooses the overload from the static
 * type of the second argument. The same enum value, such as Order or Board, can therefore read
 * different data depending on the overload called. Each overload is paired with a Get…Bookmarks
 * method that returns a new list of the values meant for that source. Any value an overload does
 * not handle comes back as the enum name in square brackets, and any exception becomes an error
 * marker, so callers always get a string.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Base.DataTypes.Enums;

/// <summary>
/// The GetValue overloads share one pattern: a switch expression inside try/catch, a "[Name]"
/// fallback for values they do not handle, and a catch that returns an error string. A bad bookmark
/// or a failing property access is therefore visible in the printout instead of stopping the
/// caller.
/// </summary>
public static class PrintingBookmarksMethods
{
    /// <summary>
    /// Formats parts of the given DateTime. The calendar parts ignore format; _NOW_ and
    /// PrintoutTimestamp pass format to DateTime.ToString with the invariant culture, so output
    /// does not depend on the machine's culture.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetValue(this PrintingBookmarks pm, DateTime dateTime, string format = "")
    {
        string result;
        try
        {
            // _NOW_ is handled before the switch, but it produces the same text as
            // PrintoutTimestamp: the whole DateTime rendered with the caller's format.
            if (pm != PrintingBookmarks._NOW_)
            {
                // Two-digit parts are zero-padded, so hour 7 becomes "07" and minute 30 stays
                // "30". CtShortYear drops the first two characters of the year text, so a
                // four-digit year keeps its last two digits. A year with fewer than two digits
                // makes Substring throw, and the catch returns "(Error)".
                result = pm switch
                {
                    PrintingBookmarks.CtYear => $"{dateTime.Year}",
                    PrintingBookmarks.CtShortYear => $"{dateTime.Year}".Substring(2),
                    PrintingBookmarks.CtHour => $"{dateTime.Hour}"
                        .PadLeft(2, '0'),
                    PrintingBookmarks.CtMinute => $"{dateTime.Minute}".PadLeft(2, '0'),
                    PrintingBookmarks.CtMonth => $"{dateTime.Month}".PadLeft(2, '0'),
                    PrintingBookmarks.CtSecond => $"{dateTime.Second}".PadLeft(2, '0'),
                    PrintingBookmarks.CtDay => $"{dateTime.Day}".PadLeft(2, '0'),
                    PrintingBookmarks.PrintoutTimestamp => dateTime.ToString(format, CultureInfo.InvariantCulture),
                    _ => $"[{pm}]"
                };
            }
            else
            {
                // With the default empty format, DateTime.ToString falls back to the general date
                // and time pattern of the invariant culture.
                result = dateTime.ToString(format, CultureInfo.InvariantCulture);
            }
        }
        catch
        {
            // This is reached, for example, when format holds a pattern DateTime.ToString rejects.
            // The text carries no bookmark name, unlike the CriticalEvent and scan container
            // overloads.
            result = "(Error)";
        }

        return result;
    }

    /// <summary>
    /// Lists the bookmarks the ScannerMessage overload answers. Each call builds a new List, so a
    /// caller can change the result without affecting other callers.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<PrintingBookmarks> GetScannerMessageBookmarks()
    {
        List<PrintingBookmarks> bookmarks = new()
        {
            PrintingBookmarks.ScanData,
            PrintingBookmarks.ScanDataRaw,
            PrintingBookmarks.ScanWorkplace,
            PrintingBookmarks.ScanPrefix,
        };

        return bookmarks;
    }

    /// <summary>
    /// Maps each Scan* bookmark straight to a ScannerMessage property and returns that value
    /// unchanged. A null scannerMessage throws on the property access, and the catch turns that
    /// into "(Error)".
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetValue(
        this PrintingBookmarks pm,
        ScannerMessage scannerMessage,
        string format = ""
    )
    {
        string result;
        try
        {
            result = pm switch
            {
                PrintingBookmarks.ScanWorkplace => scannerMessage.Workplace,
                PrintingBookmarks.ScanPrefix => scannerMessage.Prefix,
                PrintingBookmarks.ScanData => scannerMessage.Data,
                PrintingBookmarks.ScanDataRaw => scannerMessage.RawData,
                _ => $"[{pm}]"
            };
        }
        catch
        {
            // Every exception, including a null scannerMessage, gives the same plain "(Error)"
            // text.
            result = "(Error)";
        }

        return result;
    }

    /// <summary>
    /// Lists the bookmarks answered by the DateTime overload: _NOW_ first, then the calendar parts
    /// from year down to second.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<PrintingBookmarks> GetGeneralBookmarks()
    {
        List<PrintingBookmarks> bookmarks = new()
        {
            PrintingBookmarks._NOW_,
            PrintingBookmarks.CtYear,
            PrintingBookmarks.CtShortYear,
            PrintingBookmarks.CtMonth,
            PrintingBookmarks.CtDay,
            PrintingBookmarks.CtHour,
            PrintingBookmarks.CtMinute,
            PrintingBookmarks.CtSecond,
        };

        return bookmarks;
    }

    /// <summary>
    /// Reads a Test and its KSK, Board, Variant, Notes and CustomScans. Cases that dereference
    /// test.KSK or test.Board directly throw when those are null and end in "(Error)". The
    /// VariantParameter, VariantComment, Note and Scan cases use null-conditional guards and give
    /// an empty string instead. A null test fails every case except the default.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetValue(this PrintingBookmarks pm, Test test, string format = "")
    {
        string result;
        try
        {
            // The clip counts filter Board.Clips by TestState. Io counts GroupOk, Ok and
            // NeedlessNotPressed. Nio counts Missing, NeedlessPressed, NeedlessUnknown and
            // Unconfigured. A clip in any other state counts toward neither, so Io plus Nio can be
            // less than ClipCountAll. The indexed cases rely on a lifted comparison: a null chain
            // makes Count > n false. With two notes, Note1 and Note2 give their Content and Note3
            // to Note5 give "".
            result = pm switch
            {
                PrintingBookmarks.ID => $"{test.Id}",
                PrintingBookmarks.Order => test.KSK.Name,
                PrintingBookmarks.OrderType => test.KSK.Variant?.KSKType?.Name,
                PrintingBookmarks.Board => test.Board.Title,
                PrintingBookmarks.Steering => test.KSK.Steering,
                PrintingBookmarks.ANLIE => test.KSK.ANLIE,
                PrintingBookmarks.ClipCountAll => $"{test.Board.Clips.Count}",
                PrintingBookmarks.ClipCountIo =>
                    $"{test.Board.Clips.Count(c => c.TestState is ClipTestState.GroupOk or ClipTestState.Ok or ClipTestState.NeedlessNotPressed)}",
                PrintingBookmarks.ClipCountNio =>
                    $"{test.Board.Clips.Count(c => c.TestState is ClipTestState.Missing or ClipTestState.NeedlessPressed or ClipTestState.NeedlessUnknown or ClipTestState.Unconfigured)}",
                PrintingBookmarks.VariantParameter1 => test.KSK?.Variant?.Parameters?.Count > 0
                    ? test.KSK.Variant.Parameters[0].Value
                    : string.Empty,
                PrintingBookmarks.VariantParameter2 => test.KSK?.Variant?.Parameters?.Count > 1
                    ? test.KSK.Variant.Parameters[1].Value
                    : string.Empty,
                PrintingBookmarks.VariantParameter3 => test.KSK?.Variant?.Parameters?.Count > 2
                    ? test.KSK.Variant.Parameters[2].Value
                    : string.Empty,
                PrintingBookmarks.VariantParameter4 => test.KSK?.Variant?.Parameters?.Count > 3
                    ? test.KSK.Variant.Parameters[3].Value
                    : string.Empty,
                PrintingBookmarks.VariantParameter5 => test.KSK?.Variant?.Parameters?.Count > 4
                    ? test.KSK.Variant.Parameters[4].Value
                    : string.Empty,
                PrintingBookmarks.VariantComment => test.KSK?.Variant?.Comment
                    is not null and not ""
                    ? test.KSK.Variant.Comment
                    : string.Empty,
                PrintingBookmarks.TestType => $"{test.Type}",
                PrintingBookmarks.ProcessState => $"{test.Status}",
                PrintingBookmarks.StartTime => $"{test.StartTime.ToLocalTime().ToString(format, CultureInfo.InvariantCulture)}",
                PrintingBookmarks.FinishTime => $"{test.FinishTime.ToLocalTime().ToString(format, CultureInfo.InvariantCulture)}",
                PrintingBookmarks.ElapsedTime => $"{(DateTime.UtcNow - test.StartTime).ToString(format) ?? ""}",
                PrintingBookmarks.RemainingTime => $"{(test.StartTime.AddSeconds(test.Timeout) - DateTime.UtcNow).ToString(format) ?? ""}",
                PrintingBookmarks.Workplace => $"{(!string.IsNullOrEmpty(test.Workplace) ? test.Workplace : string.Empty)}",
                PrintingBookmarks.Operator => $"{(!string.IsNullOrEmpty(test.Operator) ? test.Operator : string.Empty)}",
                PrintingBookmarks.Login => $"{(!string.IsNullOrEmpty(test.Operator) ? test.Operator : string.Empty)}", //Duplikat mit Operator, nur aus Kompatibilität vorhanden!
                PrintingBookmarks.Note1 => test.Notes?.Count > 0 ? test.Notes[0].Content : string.Empty,
                PrintingBookmarks.Note2 => test.Notes?.Count > 1 ? test.Notes[1].Content : string.Empty,
                PrintingBookmarks.Note3 => test.Notes?.Count > 2 ? test.Notes[2].Content : string.Empty,
                PrintingBookmarks.Note4 => test.Notes?.Count > 3 ? test.Notes[3].Content : string.Empty,
                PrintingBookmarks.Note5 => test.Notes?.Count > 4 ? test.Notes[4].Content : string.Empty,
                PrintingBookmarks.Scan1 => test.CustomScans?.Count > 0 ? test.CustomScans[0] : string.Empty,
                PrintingBookmarks.Scan2 => test.CustomScans?.Count > 1 ? test.CustomScans[1] : string.Empty,
                PrintingBookmarks.Scan3 => test.CustomScans?.Count > 2 ? test.CustomScans[2] : string.Empty,
                PrintingBookmarks.Scan4 => test.CustomScans?.Count > 3 ? test.CustomScans[3] : string.Empty,
                PrintingBookmarks.Scan5 => test.CustomScans?.Count > 4 ? test.CustomScans[4] : string.Empty,
                PrintingBookmarks.ResultBinary => test.Result == TestResult.IO ? "1" : "0",
                PrintingBookmarks.Result => test.Result.ToString(),
                PrintingBookmarks.Canceled => test.Canceled.ToString(),
                PrintingBookmarks.CanceledBinary => $"{(test.Canceled ? "1" : "0")}",
                PrintingBookmarks.Skipped => test.Skipped.ToString(),
                PrintingBookmarks.SkippedBinary => $"{(test.Skipped ? "1" : "0")}",
                PrintingBookmarks.TestAsXml => $"{Helper.Serialize<Test>(test, false)}",
                // names of the printing plug-in's printout (040) that have a counterpart above
                PrintingBookmarks.VisualObjectANLIE => test.KSK.ANLIE,
                PrintingBookmarks.BoardTitle => test.Board.Title,
                PrintingBookmarks.TestResult => test.Result.ToString(),
                PrintingBookmarks.TestState => $"{test.Status}",
                PrintingBookmarks.TestStart => $"{test.StartTime.ToLocalTime().ToString(format, CultureInfo.InvariantCulture)}",
                PrintingBookmarks.TestEnd => $"{test.FinishTime.ToLocalTime().ToString(format, CultureInfo.InvariantCulture)}",
                PrintingBookmarks.VisualObjectBezeichnung => test.KSK.Name,
                PrintingBookmarks.VariantBezeichnung => test.KSK.Variant?.KSKType?.Name,
                PrintingBookmarks.VisualObjectSteuerung => test.KSK.Steering,
                PrintingBookmarks.TestUser => $"{(!string.IsNullOrEmpty(test.Operator) ? test.Operator : string.Empty)}",
                _ => $"[{pm}]"
            };
        }
        catch
        {
            // Every failure, such as a null KSK or Board or an invalid time format, becomes plain
            // "(Error)" without the bookmark name.
            result = "(Error)";
        }

        return result;
    }

    /// <summary>
    /// Lists the bookmarks the Test overload answers. The aliases near the end of that switch are
    /// not included, so code that builds its choices from this list does not offer them.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<PrintingBookmarks> GetTestBookmarks()
    {
        List<PrintingBookmarks> bookmarks = new()
        {
            PrintingBookmarks.Order,
            PrintingBookmarks.OrderType,
            PrintingBookmarks.Board,
            PrintingBookmarks.Steering,
            PrintingBookmarks.Workplace,
            PrintingBookmarks.ANLIE,
            PrintingBookmarks.ProcessState,
            PrintingBookmarks.TestType,
            PrintingBookmarks.StartTime,
            PrintingBookmarks.FinishTime,
            PrintingBookmarks.Result,
            PrintingBookmarks.ResultBinary,
            PrintingBookmarks.ID,
            PrintingBookmarks.VariantComment,
            PrintingBookmarks.Operator,
            PrintingBookmarks.Login,
            PrintingBookmarks.Scan1,
            PrintingBookmarks.Scan2,
            PrintingBookmarks.Scan3,
            PrintingBookmarks.Scan4,
            PrintingBookmarks.Scan5,
            PrintingBookmarks.Note1,
            PrintingBookmarks.Note2,
            PrintingBookmarks.Note3,
            PrintingBookmarks.Note4,
            PrintingBookmarks.Note5,
            PrintingBookmarks.ClipCountAll,
            PrintingBookmarks.ClipCountIo,
            PrintingBookmarks.ClipCountNio,
            PrintingBookmarks.TestAsXml,
            PrintingBookmarks.ElapsedTime,
            PrintingBookmarks.RemainingTime,
            PrintingBookmarks.Canceled,
            PrintingBookmarks.CanceledBinary,
            PrintingBookmarks.Skipped,
            PrintingBookmarks.SkippedBinary,
            PrintingBookmarks.VariantParameter1,
            PrintingBookmarks.VariantParameter2,
            PrintingBookmarks.VariantParameter3,
            PrintingBookmarks.VariantParameter4,
            PrintingBookmarks.VariantParameter5,
        };

        return bookmarks;
    }

    /// <summary>
    /// Reads one Clip. Unlike the Test overload, a null clip is not an error: every case starts
    /// with clip?, so the whole chain yields null and the ?? turns it into an empty string.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetValue(this PrintingBookmarks pm, Clip clip, string format = "")
    {
        string result;
        // Die Pressentime wird in UTC für die Datenbank gespeichert.
        // Für die lokale Anzeiger der lokalen Zeitzone wird der PrintBookmark auf lokal gesetzt!
        try
        {
            // For the time cases, clip?. cuts off the ToLocalTime and ToString calls too when clip
            // is null, so the ?? applies to the final string. When clip is present, format reaches
            // DateTime.ToString and an invalid pattern lands in the catch.
            result = pm switch
            {
                PrintingBookmarks.ClipAddress => clip?.Address ?? string.Empty,
                PrintingBookmarks.ClipX => clip?.X ?? string.Empty,
                PrintingBookmarks.ClipY => clip?.Y ?? string.Empty,
                PrintingBookmarks.ClipLED => clip?.LED.ToString() ?? string.Empty,
                PrintingBookmarks.ClipReleaseTime => clip?.ReleaseTime
                    .ToLocalTime()
                    .ToString(format, CultureInfo.InvariantCulture) ?? string.Empty,
                PrintingBookmarks.ClipPressTime => clip?.PressTime
                    .ToLocalTime()
                    .ToString(format, CultureInfo.InvariantCulture) ?? string.Empty,
                PrintingBookmarks.ClipPressCount => clip?.PressCount.ToString() ?? string.Empty,
                PrintingBookmarks.ClipDescription => clip?.Description ?? string.Empty,
                PrintingBookmarks.ClipName => clip?.Name ?? string.Empty,
                PrintingBookmarks.ClipState => clip?.TestState.ToString() ?? string.Empty,
                PrintingBookmarks.ClipGroup => clip?.ClipGroupName ?? string.Empty,
                _ => $"[{pm}]",
            };
        }
        catch
        {
            result = "(Error)";
        }

        return result;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<PrintingBookmarks> GetClipBookmarks()
    {
        // Lists the bookmarks the Clip overload answers. The order differs from the switch, with
        // press values before release time.
        List<PrintingBookmarks> bookmarks = new()
        {
            PrintingBookmarks.ClipAddress,
            PrintingBookmarks.ClipX,
            PrintingBookmarks.ClipY,
            PrintingBookmarks.ClipLED,
            PrintingBookmarks.ClipPressCount,
            PrintingBookmarks.ClipPressTime,
            PrintingBookmarks.ClipReleaseTime,
            PrintingBookmarks.ClipDescription,
            PrintingBookmarks.ClipName,
            PrintingBookmarks.ClipState,
            PrintingBookmarks.ClipGroup,
        };

        return bookmarks;
    }

    /// <summary>
    /// Reads a CriticalEvent and its Clip. A null criticalEvent gives an empty string for every
    /// handled bookmark. A present event with a null Clip throws in the Clip cases, because only
    /// criticalEvent is null-checked, and the catch reports it.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetValue(
        this PrintingBookmarks pm,
        CriticalEvent criticalEvent,
        string format = ""
    )
    {
        try
        {
            // Cases that interpolate, like Trigger, need no explicit null test, because
            // interpolating null yields "". The timestamp cases pass format to DateTime.ToString
            // with the invariant culture and, unlike the Test and Clip overloads, do not convert
            // to local time first.
            return pm switch
            {
                PrintingBookmarks.CriticalEventOperator => criticalEvent == null
                    ? string.Empty
                    : criticalEvent.Operator,
                PrintingBookmarks.CriticalEventClipAddress => criticalEvent?.Clip.Address
                    ?? string.Empty,
                PrintingBookmarks.CriticalEventClipLED => criticalEvent == null
                    ? string.Empty
                    : $"{criticalEvent?.Clip.LED}",
                PrintingBookmarks.CriticalEventClipY => criticalEvent == null
                    ? string.Empty
                    : $"{criticalEvent?.Clip.Y}",
                PrintingBookmarks.CriticalEventClipX => criticalEvent == null
                    ? string.Empty
                    : $"{criticalEvent?.Clip.X}",
                PrintingBookmarks.CriticalEventClipDescription => criticalEvent?.Clip.Description
                    ?? "",
                PrintingBookmarks.CriticalEventTrigger => $"{criticalEvent?.Trigger}",
                PrintingBookmarks.CriticalEventComment => criticalEvent == null
                    ? string.Empty
                    : criticalEvent.Comment,
                PrintingBookmarks.CriticalEventTimestamp => criticalEvent == null
                    ? string.Empty
                    : $"{criticalEvent?.Timestamp.ToString(format, CultureInfo.InvariantCulture)}",
                PrintingBookmarks.CriticalEventIsAcknowledged => criticalEvent == null
                    ? string.Empty
                    : $"{criticalEvent.IsAcknowledged}",
                PrintingBookmarks.CriticalEventAckTimestamp => criticalEvent == null
                    ? string.Empty
                    : $"{criticalEvent?.AckTimestamp.ToString(format, CultureInfo.InvariantCulture)}",
                _ => $"[{pm}]",
            };
        }
        catch
        {
            // Unlike the first three overloads, the error text includes the bookmark name, such as
            // "(Error) CriticalEventClipX", so the failing field can be seen in the output.
            return $"(Error) {pm}";
        }
    }

    /// <summary>
    /// Lists the bookmarks the CriticalEvent overload answers, grouped with the Clip values first.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<PrintingBookmarks> GetCriticalEventBookmarks()
    {
        List<PrintingBookmarks> bookmarks = new()
        {
            PrintingBookmarks.CriticalEventClipAddress,
            PrintingBookmarks.CriticalEventClipLED,
            PrintingBookmarks.CriticalEventClipDescription,
            PrintingBookmarks.CriticalEventClipX,
            PrintingBookmarks.CriticalEventClipY,
            PrintingBookmarks.CriticalEventAckTimestamp,
            PrintingBookmarks.CriticalEventComment,
            PrintingBookmarks.CriticalEventIsAcknowledged,
            PrintingBookmarks.CriticalEventOperator,
            PrintingBookmarks.CriticalEventTimestamp,
            PrintingBookmarks.CriticalEventTrigger,
        };

        return bookmarks;
    }

    /// <summary>
    /// Reads the scanned values held by a ClientScanContainer. Workplace is not part of the
    /// container; it comes from the optional workplace argument, where null or empty gives "". The
    /// plain bookmarks convert each scan value to string, and the Raw variants read its RawData.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetValue(
        this PrintingBookmarks pm,
        ClientScanContainer scanContainer,
        string workplace = null
    )
    {
        string result;
        try
        {
            // A null OrderNumber, Board or Login throws on RawData or on the conversion, ending in
            // the catch. Scan1 to Scan5 and their Raw forms check CustomScans for null and length
            // first. With one custom scan, Scan1 and Scan1Raw give values and Scan2 to Scan5 give
            // "".
            result = pm switch
            {
                PrintingBookmarks.Order => (string)scanContainer.OrderNumber,
                PrintingBookmarks.OrderRaw => scanContainer.OrderNumber.RawData,
                PrintingBookmarks.Board => scanContainer.Board,
                PrintingBookmarks.Workplace => $"{(!string.IsNullOrEmpty(workplace) ? workplace: string.Empty)}",
                PrintingBookmarks.BoardRaw => scanContainer.Board.RawData,
                PrintingBookmarks.TestType => scanContainer.TestType.ToString(),
                PrintingBookmarks.Login => scanContainer.Login,
                PrintingBookmarks.LoginRaw => scanContainer.Login.RawData,
                PrintingBookmarks.Scan1 => scanContainer.CustomScans?.Count > 0
                    ? scanContainer.CustomScans[0]
                    : string.Empty,
                PrintingBookmarks.Scan1Raw => scanContainer.CustomScans?.Count > 0
                    ? scanContainer.CustomScans[0].RawData
                    : string.Empty,
                PrintingBookmarks.Scan2 => scanContainer.CustomScans?.Count > 1
                    ? scanContainer.CustomScans[1]
                    : string.Empty,
                PrintingBookmarks.Scan2Raw => scanContainer.CustomScans?.Count > 1
                    ? scanContainer.CustomScans[1].RawData
                    : string.Empty,
                PrintingBookmarks.Scan3 => scanContainer.CustomScans?.Count > 2
                    ? scanContainer.CustomScans[2]
                    : string.Empty,
                PrintingBookmarks.Scan3Raw => scanContainer.CustomScans?.Count > 2
                    ? scanContainer.CustomScans[2].RawData
                    : string.Empty,
                PrintingBookmarks.Scan4 => scanContainer.CustomScans?.Count > 3
                    ? scanContainer.CustomScans[3]
                    : string.Empty,
                PrintingBookmarks.Scan4Raw => scanContainer.CustomScans?.Count > 3
                    ? scanContainer.CustomScans[3].RawData
                    : string.Empty,
                PrintingBookmarks.Scan5 => scanContainer.CustomScans?.Count > 4
                    ? scanContainer.CustomScans[4]
                    : string.Empty,
                PrintingBookmarks.Scan5Raw => scanContainer.CustomScans?.Count > 4
                    ? scanContainer.CustomScans[4].RawData
                    : string.Empty,
                _ => $"[{pm}]"
            };
        }
        catch
        {
            // As in the CriticalEvent overload, the bookmark name is added to the error text.
            result = $"(Error) {pm}";
        }

        return result;
    }

    /// <summary>
    /// Lists the bookmarks the scan container overload answers, with each scan followed by its Raw
    /// variant. Order, Board, Workplace, TestType, Login and Scan1 to Scan5 also occur in the Test
    /// list but read different data here.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<PrintingBookmarks> GetClientScanContainerBookmarks()
    {
        List<PrintingBookmarks> bookmarks = new()
        {
            PrintingBookmarks.Order,
            PrintingBookmarks.OrderRaw,
            PrintingBookmarks.Board,
            PrintingBookmarks.Workplace,
            PrintingBookmarks.BoardRaw,
            PrintingBookmarks.TestType,
            PrintingBookmarks.Login,
            PrintingBookmarks.LoginRaw,
            PrintingBookmarks.Scan1,
            PrintingBookmarks.Scan1Raw,
            PrintingBookmarks.Scan2,
            PrintingBookmarks.Scan2Raw,
            PrintingBookmarks.Scan3,
            PrintingBookmarks.Scan3Raw,
            PrintingBookmarks.Scan4,
            PrintingBookmarks.Scan4Raw,
            PrintingBookmarks.Scan5,
            PrintingBookmarks.Scan5Raw,
        };

        return bookmarks;
    }

    /// <summary>
    /// Mixes bookmarks from several sources: the Ct* values are answered by the DateTime overload,
    /// and the rest by the Test overload. Each entry must therefore go to the matching overload.
    /// CustomScan has no case in any GetValue overload here, so these methods render it as
    /// "[CustomScan]".
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<PrintingBookmarks> GetViewClientBookmarks()
    {
        List<PrintingBookmarks> bookmarks = new()
        {
            PrintingBookmarks.RemainingTime,
            PrintingBookmarks.Order,
            PrintingBookmarks.OrderType,
            PrintingBookmarks.Board,
            PrintingBookmarks.ProcessState,
            PrintingBookmarks.TestType,
            PrintingBookmarks.StartTime,
            PrintingBookmarks.ElapsedTime,
            PrintingBookmarks.Result,
            PrintingBookmarks.ResultBinary,
            PrintingBookmarks.Operator,
            PrintingBookmarks.CtYear,
            PrintingBookmarks.CtShortYear,
            PrintingBookmarks.CtMonth,
            PrintingBookmarks.CtDay,
            PrintingBookmarks.CtHour,
            PrintingBookmarks.CtMinute,
            PrintingBookmarks.CtSecond,
            PrintingBookmarks.ClipCountAll,
            PrintingBookmarks.ClipCountIo,
            PrintingBookmarks.ClipCountNio,
            PrintingBookmarks.CustomScan,
            PrintingBookmarks.VariantParameter1,
            PrintingBookmarks.VariantParameter2,
            PrintingBookmarks.VariantParameter3,
            PrintingBookmarks.VariantParameter4,
            PrintingBookmarks.VariantParameter5,
        };

        return bookmarks;
    }
}
