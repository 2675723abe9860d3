/*
 * A board with an optional title, description and size, a required short Status, and its clips and
 * view configurations; both collections are getter-only and start as empty lists, so they are
 * never null.
 */
using System;
using System.Collections.Generic;

namespace DORLELIO.Cliptest.Service.Backend.Sql.Model;

public class Board
{
    public Guid Id { get; set; }

    public string? Title { get; set; }

    public string? Description { get; set; }

    public int? Height { get; set; }

    public int? Width { get; set; }

    public short Status { get; set; }

    public DateTime? CreateTime { get; set; }

    public virtual ICollection<Clip> Clips { get; } = new List<Clip>();

    public virtual ICollection<ViewConfiguration> ViewConfigurations { get; } = new List<ViewConfiguration>();
}
