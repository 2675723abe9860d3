/*
 * Maps a clip placed on a board: its address and LED, display position, optional KSK type and
 * group memberships.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORLELIO.Cliptest.Service.Backend.Entities
{
    [Table("Clips", Schema = "SYS_OGC")]
    public class Clip
    {
        [Key]
        public Guid Id { get; set; }

        /// <summary>
        /// The four IX_Unique parts, ordered 1 to 4, make Address, LED, Board_Id and KSKType_Id
        /// unique together. The same address may repeat with another LED, board or type.
        /// </summary>
        [MaxLength(10)]
        [Required]
        [Index("IX_Unique", 1, IsUnique = true)]
        public string Address { get; set; }
        [Index("IX_Unique", 2, IsUnique = true)]
        public int LED { get; set; }

        public string Description { get; set; }

        public string X { get; set; }

        public string Y { get; set; }

        public double Left { get; set; }

        public double Top { get; set; }
        [Index("IX_Unique", 3, IsUnique = true)]
        public Guid Board_Id { get; set; }
        [ForeignKey("Board_Id")]
        public virtual Board Board { get; set; }
        /// <summary>
        /// Nullable, so a clip may have no KSK type. SQL Server treats NULLs as equal in a unique
        /// index, so two untyped clips with the same address, LED and board still collide.
        /// </summary>
        [Index("IX_Unique", 4, IsUnique = true)]
        public Guid? KSKType_Id { get; set; }
        [ForeignKey("KSKType_Id")]
        public virtual KSKType KSKType { get; set; }
        public bool ForceTest { get; set; }
        public virtual ICollection<ClipGroupMapping> ClipGroupMappings { get; set; }
        public System.Nullable<System.DateTime> CreateTime { get; set; }
    }
}
