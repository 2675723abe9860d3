namespace DORLELIO.Cliptest.Interface.ZALTATEC.PftWorkflow
{
    /// <summary>Provides enumerated status code for PFT Workflow testers</summary>
    public enum PftWorkflowStationStatusCode
    {
        /// <summary>Station is OK</summary>
        OK,
        /// <summary>Station is NOK</summary>
        NOK,
        /// <summary>Station is IN TEST - In Progress</summary>
        INTEST
    }
}
