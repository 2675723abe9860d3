using System;

namespace DORLELIO.Cliptest.Service.Backend.Sql.Model;

/// <summary>
/// One timestamped short state for a single clip, linked by ClipId and a required Clip navigation.
/// </summary>
public class ClipStatusLog
{
    public Guid Id { get; set; }

    public Guid ClipId { get; set; }

    public short State { get; set; }

    public DateTime TimeStamp { get; set; }

    public virtual Clip Clip { get; set; } = null!;
}
