namespace DORLELIO.Cliptest.Base.GUI.Enums
{
    public enum DialogSize
    {
        /// <summary>
        /// Values are explicit, so any integer taken from a size stays fixed if members are
        /// reordered.
        /// </summary>
        Small = 25,
        Medium = 50,
        Large = 75,
        // names used by the ViewClient (002)
        MessageBox = Small, Auto = Medium, Fixed = Large
    }
}
