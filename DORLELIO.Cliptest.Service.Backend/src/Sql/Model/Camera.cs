/*
 * A camera with a name, an IP string, a required Deleted flag and an optional creation time.
 */
using System;

namespace DORLELIO.Cliptest.Service.Backend.Sql.Model;

public class Camera
{
    public Guid Id { get; set; }

    public string? Name { get; set; }

    public string? Ip { get; set; }

    public bool Deleted { get; set; }

    public DateTime? CreateTime { get; set; }
}
