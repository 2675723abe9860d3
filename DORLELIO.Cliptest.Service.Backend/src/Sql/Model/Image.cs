using System;
using System.Collections.Generic;

namespace DORLELIO.Cliptest.Service.Backend.Sql.Model;

/// <summary>
/// Board image as raw bytes (Base64 text on the domain side).
/// </summary>
public class Image
{
    public Guid Id { get; set; }

    public byte[] Data { get; set; } = null!;

    public string? Comment { get; set; }

    public DateTime? CreateTime { get; set; }

    public virtual ICollection<ViewConfiguration> ViewConfigurations { get; } = new List<ViewConfiguration>();
}
