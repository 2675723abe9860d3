/*
 * One clip state change at a time stamp, naming the clip only by its Guid.
 */
using System;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Service.Backend.Csv
{
    public class ClipStatusLog
    {
        public Guid ClipId { get; set; }
        public ClipState State { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
