/*
 * Stores one settings text per client, keyed by a ClientId of at most 100 characters, with a time
 * stamp.
 */
using DORLELIO.Cliptest.Service.Backend.Base;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data.Entity.Spatial;

namespace DORLELIO.Cliptest.Service.Backend.Entities
{
    [Table("ClientSettings", Schema = "CFG_OGC")]
    public class ClientSetting
    {
        [Key]
        [MaxLength(100)]
        public string ClientId { get; set; }
        /// <summary>
        /// MaxLength with no length maps to an unbounded column, nvarchar(max) on SQL Server.
        /// </summary>
        [MaxLength()]
        public string Settings { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
