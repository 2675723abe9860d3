namespace DORLELIO.Cliptest.Eventing.PrivaVia;

using DORLELIO.Cliptest.Base.DataTypes;

/// <summary>
/// System.EventArgs with a test. Used in ActionSetBindingClips.
/// </summary>
public class SetBindingClipsEventArgs : EventArgs
{
    /// <summary>
    /// Its board clips give the binding clip addresses to wait for.
    /// </summary>
    public Test Test { get; set; }

    /// <summary>
    /// Initializes a new instance of <see cref="SetBindingClipsEventArgs"/> with properties from specific instance
    /// </summary>
    /// <param name="test">used to set property</param>
    public SetBindingClipsEventArgs(Test test)
    {
        Test = test;
    }
}
