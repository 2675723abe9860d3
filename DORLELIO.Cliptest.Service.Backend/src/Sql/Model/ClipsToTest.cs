/*
 * A join row linking one clip to one variant by id, with an optional comment and required
 * navigations to both.
 */
using System;

namespace DORLELIO.Cliptest.Service.Backend.Sql.Model;

public class ClipsToTest
{
    public Guid Id { get; set; }

    public string? Comment { get; set; }

    public Guid ClipId { get; set; }

    public Guid VariantId { get; set; }

    public DateTime? CreateTime { get; set; }

    public virtual Clip Clip { get; set; } = null!;

    public virtual Variant Variant { get; set; } = null!;
}
