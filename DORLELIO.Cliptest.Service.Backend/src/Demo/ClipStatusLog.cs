/*
 * Pairs a clip state with its time stamp, carrying the whole Clip object rather than only its Guid
 * as the Csv record does.
 */
using System;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Service.Backend.Demo
{
    /// <summary>Transport data type for demo data</summary>
    public class ClipStatusLog
    {
        public Clip Clip { get; set; }
        public ClipState State { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
