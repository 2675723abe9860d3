/*
 * Holds one clip list row for the LDAT_Cliplist set; LED, ErrorCode and CreateTime are not
 * nullable, so unset values read as 0 or default(DateTime).
 */
namespace DORLELIO.Cliptest.Interface.DRARIVEX
{
    using System;
    
    public class LDAT_Cliplist
    {
        public string KSK { get; set; }
        public string Board { get; set; }
        public string WorkPlace { get; set; }
        public int LED { get; set; }
        public string Comment { get; set; }
        public System.DateTime CreateTime { get; set; }
        public Nullable<System.DateTime> ProcessTime { get; set; }
        public int ErrorCode { get; set; }
    }
}
