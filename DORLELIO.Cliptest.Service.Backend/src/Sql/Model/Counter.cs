using System;

namespace DORLELIO.Cliptest.Service.Backend.Sql.Model;

/// <summary>
/// Test counters of one operator on one client (Io = passed, Nio = failed).
/// </summary>
public class Counter
{
    public Guid Id { get; set; }

    public string? ClientId { get; set; }

    public string? OperatorName { get; set; }

    public int ClipTestsIo { get; set; }

    public int ClipTestsNio { get; set; }

    public int EmptyTestsIo { get; set; }

    public int EmptyTestsNio { get; set; }

    public DateTime Timestamp { get; set; }
}
