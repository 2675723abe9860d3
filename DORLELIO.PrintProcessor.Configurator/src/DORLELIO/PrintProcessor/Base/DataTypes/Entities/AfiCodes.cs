using System.Collections.Generic;
using System.Linq;

namespace DORLELIO.PrintProcessor.Base.DataTypes.Entities
{
    /// <summary>An application family identifier written after the EPC header: one byte as two hex characters.</summary>
    public class AfiItem
    {
        public string Code { get; set; }
    }

    /// <summary>The AFI codes offered for an RFID export: 00 (none) and the ISO supply chain range A1-A8.</summary>
    public static class AfiCodes
    {
        public static List<AfiItem> AfiItems { get; } =
            new[] { "00", "A1", "A2", "A3", "A4", "A5", "A6", "A7", "A8" }.Select(code => new AfiItem { Code = code }).ToList();
    }
}
