namespace DORLELIO.Cliptest.Interface.DRARIVEX
{
    using System;
    
    /// <summary>
    /// Holds one log row as a plain property bag, read and written through the ClipLogs set of
    /// DRARIVEXEntities.
    /// </summary>
    public class ClipLog
    {
        public System.Guid ID { get; set; }
        public string Workplace { get; set; }
        public string Board { get; set; }
        public string KSK { get; set; }
        public string KSKType { get; set; }
        /// <summary>
        /// Apart from ID, the numeric and time values are nullable, so a log row may lack them.
        /// </summary>
        public Nullable<int> LED { get; set; }
        public Nullable<int> TriggerCount { get; set; }
        public string X_Axis { get; set; }
        public string Y_Axis { get; set; }
        public string SwitchKey_Number { get; set; }
        public string ProcessStatus { get; set; }
        public Nullable<int> TestDuration { get; set; }
        public Nullable<System.DateTime> CreateTime { get; set; }
    }
}
