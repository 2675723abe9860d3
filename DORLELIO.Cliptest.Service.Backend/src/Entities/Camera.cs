using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORLELIO.Cliptest.Service.Backend.Entities
{
    /// <summary>
    /// Name and IP are unique among the cameras not deleted (a filtered index, which the Initial
    /// migration creates in SQL: an index attribute holds no filter).
    /// </summary>
    [Table("Cameras", Schema = "SYS_OGC")]
    public class Camera
    {
        [Key]
        public Guid Id { get; set; }
        [MaxLength(100)]
        [Required]
        public string Name { get; set; }
        [MaxLength(100)]
        [Required]
        public string IP { get; set; }
        /// <summary>
        /// Because the unique index holds only rows not deleted, any number of deleted cameras may
        /// share a name and IP with each other and with one live camera.
        /// </summary>
        public bool Deleted { get; set; }
        public System.Nullable<System.DateTime> CreateTime { get; set; }
    }
}
