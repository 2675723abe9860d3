namespace DORLELIO.Licensing.Core.EnkyAL
{
    /// <summary>
    /// This enumurated type is for setting LED state.
    /// </summary>
    public enum LedState
    {
        /// <summary>
        /// Explicit values 0 to 2; Off is also the default for an unset LedState.
        /// </summary>
        Off = 0x00,
        On = 0x01,
        Flash = 0x02,
    }
}
