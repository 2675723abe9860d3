/*
 * Maps the ViewConfigurations table in the CFG_OGC schema, not SYS_OGC like the other entities,
 * tying a board to an optional image and an optional matrix layout.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORLELIO.Cliptest.Service.Backend.Entities
{
    [Table("ViewConfigurations", Schema = "CFG_OGC")]
    public class ViewConfiguration
    {
        [Key]
        public Guid Id { get; set; }

        /// <summary>
        /// Board_Id, Image_Id and MatrixLayout_Id form one composite unique index, so a board may
        /// appear with different images or layouts, but a repeated combination of all three set
        /// values is rejected.
        /// </summary>
        [Index("IX_Unique", 1, IsUnique = true)]
        public Guid Board_Id { get; set; }
        [ForeignKey("Board_Id")]
        public virtual Board Board { get; set; }

        [Index("IX_Unique", 2, IsUnique = true)]
        public Guid? Image_Id { get; set; }
        [ForeignKey("Image_Id")]
        public virtual Image Image { get; set; }

        [Index("IX_Unique", 3, IsUnique = true)]
        public Guid? MatrixLayout_Id { get; set; }
        [ForeignKey("MatrixLayout_Id")]
        public virtual MatrixLayout MatrixLayout { get; set; }

        public DateTime? CreateTime { get; set; }
    }
}
