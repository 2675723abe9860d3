/*
 * Maps one row of COM_OGC.ADAT_TestData for a single switch key: its position, LED number, and the
 * press time, duration and status of a pre-process step and a clip test step. Every column except
 * the two keys is nullable, so a row can exist before either step has run.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace DORLELIO.Cliptest.Service.Backend.Entities
{
    /// <summary>
    /// The Column Order numbers fix the column sequence in the created table, and EF6 needs them to
    /// order the parts of the composite key.
    /// </summary>
    [Table("ADAT_TestData", Schema = "COM_OGC")]
    public class ADAT_TestData
    {
        [Key][Column(Order = 0)]
        public Guid ID { get; set; }
        [MaxLength(100)]
        [Column(Order = 1)]
        public string Workplace { get; set; }
        [MaxLength(100)]
        [Column(Order = 2)]
        public string Board { get; set; }
        [MaxLength(20)]
        [Column(Order = 3)]
        public string KSK { get; set; }
        /// <summary>
        /// Second part of a composite primary key with ID. EF6 orders the parts by Column Order 0
        /// and 4, so the key is (ID, SwitchKey_Number), and one ID may repeat with different switch
        /// keys.
        /// </summary>
        [Key]
        [MaxLength(10)]
        [Column(Order = 4)]
        public string SwitchKey_Number { get; set; }

        [Column(Order = 5)]
        public bool? SwitchKey_Status { get; set; }
        [Column(Order = 6)]
        public bool? ForceTest { get; set; }
        [Column(Order = 7)]
        public int? LED { get; set; }
        [MaxLength(10)]
        [Column(Order = 8)]
        public string X_Axis { get; set; }
        [MaxLength(10)]
        [Column(Order = 9)]
        public string Y_Axis { get; set; }

        [Column(Order = 10)]
        public bool? Configured { get; set; }
        [Column(Order = 11)]
        public bool? Requested { get; set; }
        [Column(Order = 12)]
        public bool? PreProcess_Pressed { get; set; }
        [Column(Order = 13)]
        public DateTime? PreProcess_PressTime { get; set; }
        [Column(Order = 14)]
        public int? PreProcess_Duration { get; set; }
        [Column(Order = 15)]
        [MaxLength(30)]
        public string PreProcess_Status { get; set; }
        [Column(Order = 16)]
        public bool? ClipTest_Pressed { get; set; }
        [Column(Order = 17)]
        public DateTime? ClipTest_PressTime { get; set; }
        [Column(Order = 18)]
        public int? ClipTest_Duration { get; set; }
        [MaxLength(30)]
        [Column(Order = 19)]
        public string ClipTest_Status { get; set; }
        [Column(Order = 20)]
        [MaxLength(30)]
        public string Status { get; set; }
        [Column(Order = 21)]
        public DateTime? CreateTime { get; set; }
    }
}
