/*
 * Holds one matrix configuration as serialized text, with an optional comment and creation time;
 * ViewConfigurations lists the board views that use it.
 */
using System;
using System.Collections.Generic;

namespace DORLELIO.Cliptest.Service.Backend.Sql.Model;

/// <summary>
/// Serialized matrix configuration of a board.
/// </summary>
public class MatrixLayout
{
    public Guid Id { get; set; }

    public string Layout { get; set; } = null!;

    public string? Comment { get; set; }

    public DateTime? CreateTime { get; set; }

    public virtual ICollection<ViewConfiguration> ViewConfigurations { get; } = new List<ViewConfiguration>();
}
