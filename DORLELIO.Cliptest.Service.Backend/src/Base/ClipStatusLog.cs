/*
 * Plain data record holding one clip's id, an address, its ClipState and a timestamp, with no
 * logic of its own.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using System;

namespace DORLELIO.Cliptest.Service.Backend.Base
{
    public class ClipStatusLog
    {
        public Guid ClipId { get; set; }
        public string Address { get; set; }
        public ClipState State { get; set; }
        public DateTime TimeStamp { get; set; }
    }
}
