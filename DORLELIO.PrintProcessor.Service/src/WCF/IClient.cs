using System.ServiceModel;
using DORLELIO.PrintProcessor.Base.DataTypes.Entities;
using DORLELIO.PrintProcessor.Base.Misc;
using DORLELIO.PrintProcessor.Service.Misc;
using System.Xml.Linq;

namespace DORLELIO.PrintProcessor.Service.WCF
{
    /// <summary>
    /// Requests and replies travel as XML elements. The operation is two-way, so callers wait for
    /// the returned status element.
    /// </summary>
    [ServiceContract]
    public interface IClient
    {
        /// <summary>
        /// Requests to print processor.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>Request status.</returns>
        [OperationContract(IsOneWay = false)]
        XElement RequestToPrintProcessor(XElement data);
    }
}
