/*
 * Builds a command that selects an LED pattern, storing the pattern as the single payload byte at
 * index 4.
 */
using DORLELIO.Library.DeviceCommunication.Ret.Enums;
using DORLELIO.Library.DeviceCommunication.Ret.Node;

namespace DORLELIO.Library.DeviceCommunication.Ret.Commands
{
    public class CommandEnableLEDPatternMessage : CommandMessage
    {
        public CommandEnableLEDPatternMessage(NodeAddress address, LEDPattern ledPattern) : base(address, CommandRequestCode.EnableLEDPattern)
        {
            _data[4] = (byte)ledPattern;
        }

        public LEDPattern LEDPattern
        {
            // The pattern is read back from the payload byte on each call rather than held in a
            // field.
            get { return (LEDPattern)_data[4]; }
        }

        public override string ToString()
        {
            return base.ToString(nameof(LEDPattern), LEDPattern);
        }
    }
}
