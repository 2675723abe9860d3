/*
 * A flat clip log entry with no relations: workplace, board, KSK and KSK type as text, LED,
 * trigger count, axes, switch key, process status and test duration, all nullable.
 */
using System;

namespace DORLELIO.Cliptest.Service.Backend.Sql.Model;

public class ClipLog
{
    public Guid Id { get; set; }

    public string? Workplace { get; set; }

    public string? Board { get; set; }

    public string? Ksk { get; set; }

    public string? Ksktype { get; set; }

    public int? Led { get; set; }

    public int? TriggerCount { get; set; }

    public string? XAxis { get; set; }

    public string? YAxis { get; set; }

    public string? SwitchKeyNumber { get; set; }

    public string? ProcessStatus { get; set; }

    public int? TestDuration { get; set; }

    public DateTime? CreateTime { get; set; }
}
