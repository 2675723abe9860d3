/*
 * Plain class pairing a clip id and its state with a time stamp.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using System;

namespace DORLELIO.Cliptest.Service.Backend.File
{
    public class ClipStatusLog
    {
        public Guid ClipId { get; set; }
        public ClipState State { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
