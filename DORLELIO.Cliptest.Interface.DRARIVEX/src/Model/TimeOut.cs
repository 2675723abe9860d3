/*
 * Entity for one TimeOut table row, keyed by Name; ProcessTime and ErrorCode may be null.
 */
using System;

namespace DORLELIO.Cliptest.Interface.DRARIVEX.Model;

public class TimeOut
{
    public string Name { get; set; }

    public DateTime CreateTime { get; set; }

    public DateTime? ProcessTime { get; set; }

    public int? ErrorCode { get; set; }
}
