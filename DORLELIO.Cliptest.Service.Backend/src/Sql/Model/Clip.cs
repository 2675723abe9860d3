/*
 * A clip on a board: an address, an LED number, X and Y as strings, Left and Top as doubles, and a
 * ForceTest flag. It must belong to one board through BoardId and may have a Ksktype through the
 * nullable KsktypeId; its group mappings, status logs and test entries start as empty lists.
 */
using System;
using System.Collections.Generic;

namespace DORLELIO.Cliptest.Service.Backend.Sql.Model;

public class Clip
{
    public Guid Id { get; set; }

    public string Address { get; set; } = null!;

    public int Led { get; set; }

    public string? Description { get; set; }

    public string X { get; set; } = null!;

    public string Y { get; set; } = null!;

    public double Left { get; set; }

    public double Top { get; set; }

    public Guid BoardId { get; set; }

    public Guid? KsktypeId { get; set; }

    public bool ForceTest { get; set; }

    public DateTime? CreateTime { get; set; }

    public virtual Board Board { get; set; } = null!;

    public virtual ICollection<ClipGroupMapping> ClipGroupMappings { get; } = new List<ClipGroupMapping>();

    public virtual ICollection<ClipStatusLog> ClipStatusLogs { get; } = new List<ClipStatusLog>();

    public virtual ICollection<ClipsToTest> ClipsToTests { get; } = new List<ClipsToTest>();

    public virtual Ksktype? Ksktype { get; set; }
}
