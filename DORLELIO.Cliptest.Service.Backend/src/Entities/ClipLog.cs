/*
 * Maps one log row in COM_OGC.ClipLog for a clip: workplace, board, KSK and its type, LED, trigger
 * count, axis values, process status and test duration. These are stored as plain text and numbers
 * rather than as foreign keys.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORLELIO.Cliptest.Service.Backend.Entities
{
    [Table("ClipLog", Schema = "COM_OGC")]
    public class ClipLog
    {
        [Key]
        [Column(Order = 0)]
        public Guid ID { get; set; }
        [MaxLength(100)]
        [Column(Order = 1)]
        public string Workplace { get; set; }
        [MaxLength(100)]
        [Column(Order = 2)]
        public string Board { get; set; }
        /// <summary>
        /// KSK -> Addtess
        /// </summary>
        [MaxLength(20)]
        [Column(Order = 3)]
        public string KSK { get; set; }
        /// <summary>
        /// KSK Type -> KSKTypes
        /// </summary>
        [MaxLength(20)]
        [Column(Order = 4)]
        public string KSKType { get; set; }
        [Column(Order = 5)]
        public int? LED { get; set; }
        /// <summary>
        /// Nullable, so NULL here means no count was recorded, which differs from zero.
        /// </summary>
        [Column(Order = 6)]
        public int? TriggerCount { get; set; }
        [MaxLength(10)]
        [Column(Order = 7)]
        public string X_Axis { get; set; }
        [MaxLength(10)]
        [Column(Order = 8)]
        public string Y_Axis { get; set; }
        /// <summary>
        /// Together with ID this forms the composite primary key (ID, SwitchKey_Number), ordered by
        /// Column Order 0 and 9.
        /// </summary>
        [Key]
        [MaxLength(10)]
        [Column(Order = 9)]
        public string SwitchKey_Number { get; set; }
       
        [MaxLength(50)]
        [Column(Order = 10)]
        public string ProcessStatus { get; set; }
        /// <summary>
        /// Nullable like the other measures, so a row can be written without a duration.
        /// </summary>
        [Column(Order = 11)]
        public int? TestDuration { get; set; }
        [Column(Order = 12)]
        public System.Nullable<System.DateTime> CreateTime { get; set; }
    }
}
