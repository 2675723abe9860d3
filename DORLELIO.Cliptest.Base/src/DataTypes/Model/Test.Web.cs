using System.Collections.Generic;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Base.DataTypes
{
    // members the web layout views (047) call
    public partial class Test
    {
        public void Dispose()
        {
        }
    }

    public partial class ProductionInterfaceRequest
    {
        /// <summary>
        /// Request rebuilt from a test: the KSK's name is the order number, its KSK type the order type.
        /// </summary>
        public ProductionInterfaceRequest(string workPlace, TestType testType, string ksk, string board, string kskType, IEnumerable<Scan> scans, string orderNumber, string licensePlateNumber)
            : this(workPlace, string.IsNullOrEmpty(orderNumber) ? ksk : orderNumber, board, kskType, testType)
        {
        }
    }
}
