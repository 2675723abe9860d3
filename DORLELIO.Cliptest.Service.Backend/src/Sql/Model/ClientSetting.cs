/*
 * Pairs a client id with a settings string and a required timestamp; both strings are
 * non-nullable.
 */
using System;

namespace DORLELIO.Cliptest.Service.Backend.Sql.Model;

public class ClientSetting
{
    public string ClientId { get; set; } = null!;

    public string Settings { get; set; } = null!;

    public DateTime TimeStamp { get; set; }
}
