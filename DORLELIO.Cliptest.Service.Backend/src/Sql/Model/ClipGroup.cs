/*
 * A named group of clips; membership lives in ClipGroupMapping rows, reached through a getter-only
 * collection that starts empty.
 */
using System;
using System.Collections.Generic;

namespace DORLELIO.Cliptest.Service.Backend.Sql.Model;

public class ClipGroup
{
    public Guid Id { get; set; }

    public string Name { get; set; } = null!;

    public string? Description { get; set; }

    public DateTime? CreateTime { get; set; }

    public virtual ICollection<ClipGroupMapping> ClipGroupMappings { get; } = new List<ClipGroupMapping>();
}
