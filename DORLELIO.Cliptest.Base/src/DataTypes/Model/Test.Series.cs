// Members of the series tests the NonJIT OpcUA interface (034) reads and sets, the head status of 033's requests, the custom action of an update and Variant.Clone (031).
using System.Collections.Generic;
using System.Linq;
using DORLELIO.Cliptest.Base.DataTypes.Entities;

namespace DORLELIO.Cliptest.Base.DataTypes
{
    public partial class Test
    {
        /// <summary>
        /// Error code of the finished test that DRARIVEX's head row takes over (029).
        /// </summary>
        public Enums.ErrorCode ErrorCode { get; set; }

        /// <summary>
        /// Workplace of the next series entry after this test's workplace (by Index); null for the last one.
        /// </summary>
        public string NextSeriesWorkplace
        {
            get
            {
                var current = TestSerieInformations?.FirstOrDefault(s => s.Workplace == Workplace);
                return current == null ? null : TestSerieInformations.Where(s => s.Index > current.Index).OrderBy(s => s.Index).FirstOrDefault()?.Workplace;
            }
        }
    }

    public partial class ProductionInterfaceRequest
    {
        public string OrderVariant { get; set; }
        /// <summary>
        /// Process status of the DRARIVEX head row the request was read from (033).
        /// </summary>
        public Enums.ProductionInterfaceProcessStatus HeadProcessStatus { get; set; }
        public List<TestSerieInformation> TestSeriesInformation { get; set; } = new List<TestSerieInformation>();
    }
}

namespace DORLELIO.Cliptest.Base.DataTypes
{
    public partial class ProductionServerUpdate
    {
        /// <summary>
        /// A custom action of the interface (AlbeRel, 031: its AlbeRelCustomAction); 0 is none.
        /// </summary>
        public int CustomAction { get; set; }
    }

    public partial class Variant : System.ICloneable
    {
        public object Clone() => MemberwiseClone();
    }
}
