/*
 * Links one clip to one clip group, and the unique index on Clip_Id and ClipGroup_Id allows each
 * pair only once.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORLELIO.Cliptest.Service.Backend.Entities
{
    [Table("ClipGroupMapping", Schema = "CFG_OGC")]
    public class ClipGroupMapping
    {
        [Key]
        public Guid Id { get; set; }
        [Index("IX_Unique", 1, IsUnique = true)]
        public Guid Clip_Id { get; set; }
        [ForeignKey("Clip_Id")]
        public virtual Clip Clip { get; set; }
        [Index("IX_Unique", 2, IsUnique = true)]
        public Guid ClipGroup_Id { get; set; }
        [ForeignKey("ClipGroup_Id")]
        public virtual ClipGroup ClipGroup { get; set; }
        public System.Nullable<System.DateTime> CreateTime { get; set; }
        /// <summary>
        /// A new mapping gets a fresh Guid and the current UTC time, so callers need not set
        /// either. When loading rows, EF overwrites both with the stored values.
        /// </summary>
        public ClipGroupMapping()
        {
            Id = System.Guid.NewGuid();
            CreateTime = DateTime.UtcNow;
        }
    }
}
