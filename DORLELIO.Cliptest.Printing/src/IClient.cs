/*
 * WCF service contract with a single operation that takes one XML element and returns another.
 */
using System.ServiceModel;
using System.Xml.Linq;

namespace DORLELIO.Cliptest.Printing
{
    [ServiceContract]
    public interface IClient
    {
        [OperationContract]
        XElement RequestToPrintProcessor(XElement data);
    }
}
