using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORLELIO.Cliptest.Service.Backend.Entities
{
    [Table("Modules", Schema = "SYS_OGC")]
    public class Module
    {
        [Key]
        public Guid Id { get; set; }

        /// <summary>
        /// Number, LED and Deleted together are unique, so a deleted module frees its number and
        /// LED for reuse.
        /// </summary>
        [Index("IX_Unique", 1, IsUnique = true)]
        [Required, MaxLength(100)]
        public string Number { get; set; }

        [Index("IX_Unique", 2, IsUnique = true)]
        [Required]
        public int LED { get; set; }

        [Index("IX_Unique", 3, IsUnique = true)]
        public bool Deleted { get; set; }

        public DateTime? CreateTime { get; set; }
    }
}
