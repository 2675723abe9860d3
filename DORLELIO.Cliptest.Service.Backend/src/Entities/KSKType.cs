/*
 * Maps SYS_OGC.KSKTypes, a named type that a variant may point to through its KSKType_Id.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORLELIO.Cliptest.Service.Backend.Entities
{
    [Table("KSKTypes", Schema = "SYS_OGC")]
    public class KSKType
    {
        [Key]
        public Guid Id { get; set; }

        /// <summary>
        /// Name must be set, is at most 100 characters, and is unique by itself across the table.
        /// </summary>
        [Required, MaxLength(100)]
        [Index("IX_Unique", 1, IsUnique = true)]
        public string Name { get; set; }

        public string Comment { get; set; }

        public DateTime? CreateTime { get; set; }
    }
}
