namespace DORLELIO.Cliptest.Interface.ZALTATEC.PftWorkflow
{
    /// <summary>Get an list of workflow step interation</summary>
    public enum CurrentSteps : int
    {
        /// <summary>Provides the step whan station can print the unique label</summary>
        PrintPftLabel = 18,

        /// <summary>Provides at case when medium station reached max count workout and shows anyming to prevent stuck on the last step</summary>
        MaxRepCountAchievedMiddleStation = 19,

        /// <summary>Provides at case when first station reached max count workout and shows anyming to prevent stuck on the last step</summary>
        MaxRepCountAchievedFirstStation = 20,

        /// <summary>Provides an indication that harness presented to station has already been tested</summary>
        HarnessAlreadyTested = 30,
    }
}
