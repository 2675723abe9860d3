using System;

namespace DORLELIO.Cliptest.Service.Backend.Sql.Model;

/// <summary>
/// Module number and its LED; Deleted marks rows about to be replaced.
/// </summary>
public class Module
{
    public Guid Id { get; set; }

    public string Number { get; set; } = null!;

    public int Led { get; set; }

    public bool Deleted { get; set; }

    public DateTime? CreateTime { get; set; }
}
