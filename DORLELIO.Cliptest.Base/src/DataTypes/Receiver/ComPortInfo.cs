// Written for the build (missing from the first commit): the serial ports the settings views offer.
using System.IO.Ports;

namespace DORLELIO.Cliptest.Base.DataTypes.Receiver
{
    public class ComPortInfo
    {
        private static List<ComPortInfo> _cache;

        public string Name { get; set; }

        public override string ToString() => Name;

        public static IEnumerable<ComPortInfo> GetComPortsInfo(bool forceReload = false)
        {
            if (_cache == null || forceReload)
                _cache = SerialPort.GetPortNames().OrderBy(n => n).Select(n => new ComPortInfo { Name = n }).ToList();
            return _cache;
        }
    }
}
