namespace DORLELIO.Cliptest.Base.GUI.Enums
{
    /// <summary>
    /// Outcome of a dialog, independent of the Windows Forms DialogResult.
    /// </summary>
    public enum DialogResult
    {
        Affirmative,
        Negative
    }
}
