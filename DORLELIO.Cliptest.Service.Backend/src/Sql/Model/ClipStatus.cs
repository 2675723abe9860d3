/*
 * A short state value recorded against a clip address, with an optional creation time.
 */
using System;

namespace DORLELIO.Cliptest.Service.Backend.Sql.Model;

public class ClipStatus
{
    public string Address { get; set; } = null!;

    public short State { get; set; }

    public DateTime? CreateTime { get; set; }
}
