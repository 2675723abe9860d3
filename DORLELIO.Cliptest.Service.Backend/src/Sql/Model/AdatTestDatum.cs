/*
 * Holds one flat, standalone record of a clip test: where it ran (workplace, board, KSK), the
 * switch key and LED with its axes, and, for both the pre-process step and the clip-test step,
 * whether it was pressed, when, how long it took and its status. Every column except Id is
 * nullable, and there are no navigation properties.
 */
using System;

namespace DORLELIO.Cliptest.Service.Backend.Sql.Model;

public class AdatTestDatum
{
    public Guid Id { get; set; }

    public string? Workplace { get; set; }

    public string? Board { get; set; }

    public string? Ksk { get; set; }

    public string? SwitchKeyNumber { get; set; }

    public bool? SwitchKeyStatus { get; set; }

    public bool? ForceTest { get; set; }

    public int? Led { get; set; }

    public string? XAxis { get; set; }

    public string? YAxis { get; set; }

    public bool? Configured { get; set; }

    public bool? Requested { get; set; }

    public bool? PreProcessPressed { get; set; }

    public DateTime? PreProcessPressTime { get; set; }

    public int? PreProcessDuration { get; set; }

    public string? PreProcessStatus { get; set; }

    public bool? ClipTestPressed { get; set; }

    public DateTime? ClipTestPressTime { get; set; }

    public int? ClipTestDuration { get; set; }

    public string? ClipTestStatus { get; set; }

    public string? Status { get; set; }

    public DateTime? CreateTime { get; set; }
}
