/*
 * Maps SYS_OGC.VariantParameters, one required string value attached to a variant.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORLELIO.Cliptest.Service.Backend.Entities
{
    [Table("VariantParameters", Schema = "SYS_OGC")]
    public class VariantParameter
    {
        [Key]
        public Guid Id { get; set; }

        /// <summary>
        /// The unique index runs over Value first, then Variant_Id: a value "p1" may occur under
        /// variants A and B, but only once under A.
        /// </summary>
        [Required, MaxLength(200)]
        [Index("IX_Unique", 1, IsUnique = true)]
        public string Value { get; set; }

        [Index("IX_Unique", 2, IsUnique = true)]
        public Guid Variant_Id { get; set; }
        [ForeignKey("Variant_Id")]
        public virtual Variant Variant { get; set; }

        public DateTime? CreateTime { get; set; }
    }
}
