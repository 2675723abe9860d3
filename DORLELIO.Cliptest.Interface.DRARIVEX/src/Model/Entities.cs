// Written for the build: the EF Core entity classes of DRARIVEXContext, missing from the first commit, from the
// context's mapping and DrarivexAccess (the older EF6 classes beside DRARIVEXEntities use other property names).
using System;

namespace DORLELIO.Cliptest.Interface.DRARIVEX.Model;

/// <summary>
/// Every value-typed column here is nullable, so a new Head starts with all members null. It has no
/// Id member of its own.
/// </summary>
public class Head
{
    public string WorkPlace { get; set; }
    public string Anlie { get; set; }
    public string Board { get; set; }
    public bool? ComEnable { get; set; }
    public DateTime? CreateTime { get; set; }
    public int? ErrorCode { get; set; }
    public string Ksk { get; set; }
    public string Ksktype { get; set; }
    public bool? ManualIn { get; set; }
    public int? ProcessStatus { get; set; }
    public DateTime? ProcessTime { get; set; }
    public int? Result { get; set; }
    public string Steering { get; set; }
}

/// <summary>
/// Led, CreateTime and ErrorCode are not nullable here, unlike in Error. A new instance therefore
/// carries 0, DateTime.MinValue and 0 until they are set, while ProcessTime starts null.
/// </summary>
public class LdatCliplist
{
    public string Ksk { get; set; }
    public string Board { get; set; }
    public string WorkPlace { get; set; }
    public int Led { get; set; }
    public string Comment { get; set; }
    public DateTime CreateTime { get; set; }
    public DateTime? ProcessTime { get; set; }
    public int ErrorCode { get; set; }
}

/// <summary>
/// All value-typed members are nullable, so a missing LED or error code stays null rather than 0.
/// </summary>
public class Error
{
    public string Ksk { get; set; }
    public string Board { get; set; }
    public int? Led { get; set; }
    public string ErrorText { get; set; }
    public DateTime? CreateTime { get; set; }
    public DateTime? ProcessTime { get; set; }
    public int? ErrorCode { get; set; }
}

public class ClipLog
{
    /// <summary>
    /// Starts as Guid.Empty until a value is assigned.
    /// </summary>
    public Guid Id { get; set; }
    public string Workplace { get; set; }
    public string Board { get; set; }
    public string Ksk { get; set; }
    public string Ksktype { get; set; }
    public int? Led { get; set; }
    public int? TriggerCount { get; set; }
    public string XAxis { get; set; }
    public string YAxis { get; set; }
    public string SwitchKeyNumber { get; set; }
    /// <summary>
    /// Held as a string here, while Head's ProcessStatus is an int?.
    /// </summary>
    public string ProcessStatus { get; set; }
    public int? TestDuration { get; set; }
    public DateTime? CreateTime { get; set; }
}

/// <summary>
/// The bool? flags give three states: null, false and true. The pre-process and clip-test steps
/// each have the same group of pressed flag, press time, duration and status.
/// </summary>
public class AdatTestDatum
{
    /// <summary>
    /// Starts as Guid.Empty until a value is assigned.
    /// </summary>
    public Guid Id { get; set; }
    public string Workplace { get; set; }
    public string Board { get; set; }
    public string Ksk { get; set; }
    public string SwitchKeyNumber { get; set; }
    public bool? SwitchKeyStatus { get; set; }
    public bool? ForceTest { get; set; }
    public int? Led { get; set; }
    public string XAxis { get; set; }
    public string YAxis { get; set; }
    public bool? Configured { get; set; }
    public bool? Requested { get; set; }
    public bool? PreProcessPressed { get; set; }
    public DateTime? PreProcessPressTime { get; set; }
    public int? PreProcessDuration { get; set; }
    public string PreProcessStatus { get; set; }
    public bool? ClipTestPressed { get; set; }
    public DateTime? ClipTestPressTime { get; set; }
    public int? ClipTestDuration { get; set; }
    public string ClipTestStatus { get; set; }
    public string Status { get; set; }
    public DateTime? CreateTime { get; set; }
}
