/*
 * Maps SYS_OGC.Images, storing image bytes with an optional comment and creation time.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORLELIO.Cliptest.Service.Backend.Entities
{
    [Table("Images", Schema = "SYS_OGC")]
    public class Image
    {
        [Key]
        public Guid Id { get; set; }

        /// <summary>
        /// MaxLength without a number maps Data to a column of the provider's maximum size, and
        /// Required rejects a null array.
        /// </summary>
        [Required, MaxLength]
        public byte[] Data { get; set; }

        public string Comment { get; set; }

        public DateTime? CreateTime { get; set; }
    }
}
