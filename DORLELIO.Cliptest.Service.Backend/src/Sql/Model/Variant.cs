using System;
using System.Collections.Generic;

namespace DORLELIO.Cliptest.Service.Backend.Sql.Model;

/// <summary>
/// Product variant; Name is unique, the order type may be null.
/// </summary>
public class Variant
{
    public Guid Id { get; set; }

    public string Name { get; set; } = null!;

    public string? Comment { get; set; }

    public Guid? KsktypeId { get; set; }

    public DateTime? CreateTime { get; set; }

    public virtual ICollection<ClipsToTest> ClipsToTests { get; } = new List<ClipsToTest>();

    public virtual Ksktype? Ksktype { get; set; }

    public virtual ICollection<VariantParameter> VariantParameters { get; } = new List<VariantParameter>();
}
