/*
 * Holds one CAN frame as a frame type, an identifier and a payload of at most eight bytes, and
 * renders it as text for logging.
 */
namespace DORLELIO.Library.BusCommunication.CAN
{
    using DORLELIO.Library.BusCommunication.CAN.Extensions;
    using System;

    public class CANMessage
    {
        public CANMessage(FrameType frameType, uint id, byte[] data)
        {
            // A null array throws here when its length is read; an empty array is accepted.
            if (data.Length > 8)
            {
                throw new ArgumentException($"The 'data' array is to big. Expected {8} but is {data.Length}.");
            }

            this.FrameType = frameType;
            this.Id = id;
            // The array is kept by reference, so later changes made by the caller show through.
            this.Data = data;
        }

        public FrameType FrameType { get; }

        public uint Id { get; }

        public byte[] Data { get; }

        /// <summary>
        /// Returns a System.String that represents this instance.
        /// </summary>
        /// <returns>A String that represents this instance.</returns>
        public override string ToString()
        {
            // Example: Id 0x1A5, data {0x6A, 0x22}, RTR gives "01A5-6A:22 (RTR)"; a combined
            // Extended|RTR value has no single name, so the parentheses stay empty.
            return this.Id.ToString("X4") + "-" + this.Data.ToFormattedString() + " (" + Enum.GetName(this.FrameType.GetType(), this.FrameType) + ")";
        }
    }
}
