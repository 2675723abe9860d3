/*
 * Holds the state of one clip address, with at most one row per address because Address is the
 * key; State is stored as an integer.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORLELIO.Cliptest.Service.Backend.Entities
{
    [Table("ClipStatus", Schema = "SYS_OGC")]
    public class ClipStatus
    {
        [Key]
        [MaxLength(10)]
        public string Address { get; set; }
        public ClipState State { get; set; }
        public Nullable<DateTime> CreateTime { get; set; }
    }
}
