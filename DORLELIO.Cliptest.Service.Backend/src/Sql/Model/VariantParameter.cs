using System;

namespace DORLELIO.Cliptest.Service.Backend.Sql.Model;

/// <summary>
/// One parameter value of a variant.
/// </summary>
public class VariantParameter
{
    public Guid Id { get; set; }

    public string Value { get; set; } = null!;

    public Guid VariantId { get; set; }

    public DateTime? CreateTime { get; set; }

    public virtual Variant Variant { get; set; } = null!;
}
