namespace DORLELIO.Cliptest.Interface.Ceres.Enums
{
    /// <summary>
    /// Types of the process data lists in a Ceres answer (compared by name, case-insensitive).
    /// </summary>
    public enum CeresProcessDatalistTypes
    {
        Parameters,
        Values
    }
}
