/*
 * Defines a two-valued dialog outcome; every alias equals Affirmative or Negative, so OK == Yes.
 */
namespace DORLELIO.Cliptest.Base.GUI.Enums
{
    public enum DialogResult
    {
        Affirmative,
        Negative,
        // names used by the ViewClient (002)
        OK = Affirmative, Ok = Affirmative, Yes = Affirmative, Accept = Affirmative, Positive = Affirmative, Cancel = Negative, No = Negative
    }
}
