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
        /// Number and LED are unique among the modules not deleted (a filtered index, which the
        /// Initial migration creates in SQL: an index attribute holds no filter), so a deleted
        /// module frees its number and LED for reuse, as often as it is deleted.
        /// </summary>
        [Required, MaxLength(100)]
        public string Number { get; set; }

        [Required]
        public int LED { get; set; }

        public bool Deleted { get; set; }

        public DateTime? CreateTime { get; set; }
    }
}
