namespace DORLELIO.Cliptest.Interface.ZALTATEC.PftWorkflow
{
    /// <summary>Provides an list of called keys that are accepted by PFT '.ini' file</summary>
    public enum IniFileSectionKeys
    {
        /// <summary>The state of test (e.g. 'OK', 'NOK', 'INTEST')</summary>
        ST,

        /// <summary>The number of repetitions attempts</summary>
        RE,

        /// <summary>The date when test was started</summary>
        DS,

        /// <summary>The time when the test was started</summary>
        TS,

        /// <summary>The date when test was finished</summary>
        DE,

        /// <summary>The time when test was finished</summary>
        TE,

        /// <summary>The previous CRC</summary>
        CP,

        /// <summary>The actual CRC</summary>
        CA,

        /// <summary>The num of unique and final label which all stations are responsible for printing</summary>
        FL,

        /// <summary>The name (ID) of production line</summary>
        LN,

        /// <summary>The name of the previous harness tester who authorize pass to next production line</summary>
        AP,

        /// <summary>The SAP unique number of operator</summary>
        OP,

        /// <summary>The name of first and second workstation</summary>
        BOARD
    }
}
