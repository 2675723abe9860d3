/*
 * Entity Framework mapping of the SYS_OGC.ClipStatusLogs table: each row records one clip's state
 * at a time stamp, tied to its clip through the Clip_Id foreign key.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORLELIO.Cliptest.Service.Backend.Entities
{
    [Table("ClipStatusLogs", Schema = "SYS_OGC")]
    public class ClipStatusLog
    {
        /// <summary>
        /// The database generates the key on insert, so Id need not be set by callers.
        /// </summary>
        [Key, DatabaseGenerated(DatabaseGeneratedOption.Identity)]
        public Guid Id { get; set; }

        public Guid Clip_Id { get; set; }
        [ForeignKey("Clip_Id")]
        public virtual Clip Clip { get; set; }

        public ClipState State { get; set; }

        public DateTime TimeStamp { get; set; }
    }
}
