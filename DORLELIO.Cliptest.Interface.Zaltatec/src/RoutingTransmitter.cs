/*
 * Plain data holder for one routing transmitter: its module, address, LED number and a required
 * flag, which the three-argument constructor leaves false.
 */
namespace DORLELIO.Cliptest.Interface.ZALTATEC
{
    public class RoutingTransmitter
    {
        public string Module { get; set; }
        public string Address { get; set; }
        public int LED { get; set; }
        public bool IsRequired { get; set; }

        public RoutingTransmitter()
        {
        }

        public RoutingTransmitter(string module, string address, int led)
        {
            Module = module;
            Address = address;
            LED = led;
        }
    }
}
