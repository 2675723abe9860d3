/*
 * Adds the fields of a line stop request for one transmitter of a board: module, address, LED,
 * whether it is required and whether its battery charge is OK. It serializes the request to XML
 * through the shared helper.
 */
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Base.DataTypes
{
    // The line stop request a production interface (026) sends for a routing transmitter of a board.
    public partial class LineStopMessage
    {
        public string Module { get; set; }
        public string Address { get; set; }
        public int LED { get; set; }
        public bool IsRequired { get; set; }
        public bool BatteryChargeOk { get; set; }

        public LineStopMessage()
        {
        }

        public LineStopMessage(string board, string module, string address, int led, bool isRequired, bool batteryChargeOk)
        {
            Board = board;
            Module = module;
            Address = address;
            LED = led;
            IsRequired = isRequired;
            BatteryChargeOk = batteryChargeOk;
        }

        /// <summary>
        /// includeNamespaces is passed unchanged to Helper.Serialize.
        /// </summary>
        public XElement Serialize(bool includeNamespaces) => Helper.Serialize(this, includeNamespaces);
    }
}
