// Stand-in for System.ServiceModel.Discovery (WS-Discovery of .NET Framework): the metadata of one discovered endpoint.
using System.Collections.ObjectModel;
using System.Xml;
using System.Xml.Linq;

namespace System.ServiceModel.Discovery
{
    public class EndpointDiscoveryMetadata
    {
        public EndpointAddress Address { get; set; }
        public Collection<XmlQualifiedName> ContractTypeNames { get; } = new Collection<XmlQualifiedName>();
        public Collection<XElement> Extensions { get; } = new Collection<XElement>();
    }
}
