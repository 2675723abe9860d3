/*
 * Maps a board in SYS_OGC.Boards, whose Title must be present and unique, and which reaches the
 * clips placed on it through Clips.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Service.Backend.Base;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORLELIO.Cliptest.Service.Backend.Entities
{
    [Table("Boards", Schema = "SYS_OGC")]
    public class Board
    {
        [Key]
        public Guid Id { get; set; }
        /// <summary>
        /// Unique, don't allow empty
        /// </summary>
        [MaxLength(100)]
        [Required]
        [Index("IX_Unique", 1, IsUnique = true)]
        public string Title { get; set; }
        /// <summary>
        /// Description, allow empty
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Physical height
        /// </summary>
        public int? Height { get; set; }

        /// <summary>
        /// Physical width
        /// </summary>
        public int? Width { get; set; }

        /// <summary>
        /// EF6 stores this enum as its underlying integer value.
        /// </summary>
        public BoardStatus Status { get; set; }
        /// <summary>
        /// Virtual so EF6 can lazy-load it when proxies are enabled. It is filled from Clip rows
        /// whose Board_Id equals this Id.
        /// </summary>
        public virtual ICollection<Clip> Clips { get; set; }
        public System.Nullable<System.DateTime> CreateTime { get; set; }
    }
}
