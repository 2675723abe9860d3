/*
 * Maps SYS_OGC.Counter, holding four test tallies and a time stamp for each client and operator.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORLELIO.Cliptest.Service.Backend.Entities
{
    [Table("Counter", Schema = "SYS_OGC")]
    public class Counter
    {
        [Key]
        public Guid Id { get; set; }

        /// <summary>
        /// ClientId and OperatorName together form a unique index, so a given client and operator
        /// pair has at most one row; each is limited to 100 characters.
        /// </summary>
        [MaxLength(100)]
        [Index("IX_Unique", 1, IsUnique = true)]
        public string ClientId { get; set; }

        [MaxLength(100)]
        [Index("IX_Unique", 2, IsUnique = true)]
        public string OperatorName { get; set; }

        public int ClipTestsIO { get; set; }
        public int ClipTestsNIO { get; set; }
        public int EmptyTestsIO { get; set; }
        public int EmptyTestsNIO { get; set; }

        public DateTime Timestamp { get; set; }
    }
}
