/*
 * Holds one error row, read and written through the Errors set of DRARIVEXEntities; LED, ErrorCode
 * and both times are nullable and may be absent.
 */
namespace DORLELIO.Cliptest.Interface.DRARIVEX
{
    using System;
    
    public class Error
    {
        public string KSK { get; set; }
        public string Board { get; set; }
        public Nullable<int> LED { get; set; }
        public string ErrorText { get; set; }
        public Nullable<System.DateTime> CreateTime { get; set; }
        public Nullable<System.DateTime> ProcessTime { get; set; }
        public Nullable<int> ErrorCode { get; set; }
    }
}
