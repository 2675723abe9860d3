/*
 * Holds one row of test data as a plain property bag, queried and saved through the ADAT_TestData
 * set of DRARIVEXEntities; it has no logic, so any checks on its values happen in the code that
 * fills it.
 */
namespace DORLELIO.Cliptest.Interface.DRARIVEX
{
    using System;
    
    public class ADAT_TestData
    {
        public System.Guid ID { get; set; }
        public string Workplace { get; set; }
        public string Board { get; set; }
        public string KSK { get; set; }
        public string SwitchKey_Number { get; set; }
        /// <summary>
        /// Nullable properties can hold null, so readers must handle a missing value as well as a
        /// bool or number.
        /// </summary>
        public Nullable<bool> SwitchKey_Status { get; set; }
        public Nullable<bool> ForceTest { get; set; }
        public Nullable<int> LED { get; set; }
        public string X_Axis { get; set; }
        public string Y_Axis { get; set; }
        public Nullable<bool> Configured { get; set; }
        public Nullable<bool> Requested { get; set; }
        /// <summary>
        /// The PreProcess_ and ClipTest_ groups share one shape: a pressed flag, a press time, a
        /// duration and a status string.
        /// </summary>
        public Nullable<bool> PreProcess_Pressed { get; set; }
        public Nullable<System.DateTime> PreProcess_PressTime { get; set; }
        public Nullable<int> PreProcess_Duration { get; set; }
        public string PreProcess_Status { get; set; }
        public Nullable<bool> ClipTest_Pressed { get; set; }
        public Nullable<System.DateTime> ClipTest_PressTime { get; set; }
        public Nullable<int> ClipTest_Duration { get; set; }
        public string ClipTest_Status { get; set; }
        public string Status { get; set; }
        public Nullable<System.DateTime> CreateTime { get; set; }
    }
}
