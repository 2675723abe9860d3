namespace DORLELIO.Cliptest.Interface.Ceres.Enums
{
    /// <summary>
    /// Names of the process data lists in a Ceres answer (compared by name, case-insensitive).
    /// </summary>
    public enum CeresProcessDatalistNames
    {
        TestList
    }
}
