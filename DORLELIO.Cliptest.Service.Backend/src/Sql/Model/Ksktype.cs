using System;
using System.Collections.Generic;

namespace DORLELIO.Cliptest.Service.Backend.Sql.Model;

/// <summary>
/// Order type (KSK type) of clips and variants; Name is unique.
/// </summary>
public class Ksktype
{
    public Guid Id { get; set; }

    public string Name { get; set; } = null!;

    public string? Comment { get; set; }

    public DateTime? CreateTime { get; set; }

    public virtual ICollection<Clip> Clips { get; } = new List<Clip>();

    public virtual ICollection<Variant> Variants { get; } = new List<Variant>();
}
