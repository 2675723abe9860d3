/*
 * Maps SYS_OGC.ClipsToTest, linking one clip to one variant with an optional comment and creation
 * time.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORLELIO.Cliptest.Service.Backend.Entities
{
    [Table("ClipsToTest", Schema = "SYS_OGC")]
    public class ClipToTest
    {
        [Key]
        public Guid Id { get; set; }
        public string Comment { get; set; }

        /// <summary>
        /// Clip_Id and Variant_Id form one composite unique index, so a clip may pair with many
        /// variants but with each variant only once.
        /// </summary>
        [Index("IX_Unique", 1, IsUnique = true)]
        public Guid Clip_Id { get; set; }
        [ForeignKey("Clip_Id")]
        public virtual Clip Clip { get; set; }

        [Index("IX_Unique", 2, IsUnique = true)]
        public Guid Variant_Id { get; set; }
        [ForeignKey("Variant_Id")]
        public virtual Variant Variant { get; set; }

        public DateTime? CreateTime { get; set; }
    }
}
