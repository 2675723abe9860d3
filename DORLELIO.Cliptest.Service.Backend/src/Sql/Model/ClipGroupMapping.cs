/*
 * A join row tying one clip to one clip group by their ids, each with a required navigation
 * property.
 */
using System;

namespace DORLELIO.Cliptest.Service.Backend.Sql.Model;

public class ClipGroupMapping
{
    public Guid Id { get; set; }

    public Guid ClipId { get; set; }

    public Guid ClipGroupId { get; set; }

    public DateTime? CreateTime { get; set; }

    public virtual Clip Clip { get; set; } = null!;

    public virtual ClipGroup ClipGroup { get; set; } = null!;
}
