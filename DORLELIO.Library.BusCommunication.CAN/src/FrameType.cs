namespace DORLELIO.Library.BusCommunication.CAN
{
    using System;

    /// <summary>
    /// The possible types of CAN-Messages.
    /// </summary>
    [Flags]
    public enum FrameType
    {
        /// <summary>
        /// If this frame is standard
        /// </summary>
        Standard = 0x00,

        /// <summary>
        /// If this frame is extended.
        /// </summary>
        Extended = 0x10,

        /// <summary>
        /// If this frame is a RTR.
        /// </summary>
        RTR = 0x01
    }
}
