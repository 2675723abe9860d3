using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORLELIO.Cliptest.Service.Backend.Entities
{
    /// <summary>
    /// Cameras are unique over Name, IP and Deleted together.
    /// </summary>
    [Table("Cameras", Schema = "SYS_OGC")]
    public class Camera
    {
        [Key]
        public Guid Id { get; set; }
        [MaxLength(100)]
        [Required]
        [Index("IX_Unique", 1, IsUnique = true)]
        public string Name { get; set; }
        [MaxLength(100)]
        [Required]
        [Index("IX_Unique", 2, IsUnique = true)]
        public string IP { get; set; }
        /// <summary>
        /// Because Deleted is part of the key, one deleted and one live camera may share a name and
        /// IP, but two deleted ones with the same pair may not.
        /// </summary>
        [Index("IX_Unique", 3, IsUnique = true)]
        public bool Deleted { get; set; }
        public System.Nullable<System.DateTime> CreateTime { get; set; }
    }
}
