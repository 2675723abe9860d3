/*
 * Maps a named clip group, whose Name is required, at most 20 characters and unique within
 * SYS_OGC.ClipGroup.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORLELIO.Cliptest.Service.Backend.Entities
{
    [Table("ClipGroup", Schema = "SYS_OGC")]
    public class ClipGroup
    {
        [Key]
        public Guid Id { get; set; }

        [MaxLength(20)]
        [Required]
        [Index("IX_Unique", 1, IsUnique = true)]
        public string Name { get; set; }

        /// <summary>
        /// Clips join groups through ClipGroupMapping rows, not through a property here.
        /// </summary>
        public string Description { get; set; }
        public System.Nullable<System.DateTime> CreateTime { get; set; }
    }
}
