/*
 * Maps SYS_OGC.Variants, a named variant with an optional KSK type and its list of parameters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORLELIO.Cliptest.Service.Backend.Entities
{
    [Table("Variants", Schema = "SYS_OGC")]
    public class Variant
    {
        [Key]
        public Guid Id { get; set; }

        /// <summary>
        /// Name is required, at most 20 characters, and unique across all variants.
        /// </summary>
        [Required, MaxLength(20)]
        [Index("IX_Unique", 1, IsUnique = true)]
        public string Name { get; set; }
        public string Comment { get; set; }

        /// <summary>
        /// Nullable, so a variant may exist without any KSK type.
        /// </summary>
        public Guid? KSKType_Id { get; set; }
        [ForeignKey("KSKType_Id")]
        public virtual KSKType KSKType { get; set; }

        /// <summary>
        /// Inverse side of VariantParameter.Variant_Id: every parameter row whose Variant_Id is
        /// this variant's Id.
        /// </summary>
        public virtual ICollection<VariantParameter> Parameters { get; set; }

        public DateTime? CreateTime { get; set; }
    }
}
