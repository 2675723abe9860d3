/*
 * Holds one discovered service endpoint (host, port, contract names and the extension values
 * Version, Description and EndpointType) as bindable properties that raise change notifications.
 * The metadata constructor fills every property from one WS-Discovery result through the setters.
 */
using System.Linq;
using System.ServiceModel.Discovery;
using System.Xml.Linq;

namespace DORLELIO.Cliptest.Base.GUI.ViewModels
{
    public class EndpointItemViewModel : ViewModelBase
    {
        private string _host;
        private int _port;
        private string _description;
        private string _version;
        private string _name;
        private string _endpointType;

        public string Host
        {
            get => _host;
            set
            {
                // Strings compare by value here, so assigning an equal value raises no change
                // notification.
                if (value == _host)
                {
                    return;
                }

                _host = value;
                RaisePropertyChanged("Host");
            }
        }

        public int Port
        {
            get => _port;
            set
            {
                if (value == _port)
                {
                    return;
                }

                _port = value;
                RaisePropertyChanged("Port");
            }
        }

        public string Description
        {
            get => _description;
            set
            {
                if (value == _description)
                {
                    return;
                }

                _description = value;
                RaisePropertyChanged("Description");
            }
        }

        public string Version
        {
            get => _version;
            set
            {
                if (value == _version)
                {
                    return;
                }

                _version = value;
                RaisePropertyChanged("Version");
            }
        }

        public string Name
        {
            get => _name;
            set
            {
                if (value == _name)
                {
                    return;
                }

                _name = value;
                RaisePropertyChanged("Name");
            }
        }

        public string EndpointType
        {
            get => _endpointType;
            set
            {
                if (value == _endpointType)
                {
                    return;
                }

                _endpointType = value;
                RaisePropertyChanged("EndpointType");
            }
        }

        /// <summary>
        /// Leaves every string null and Port at 0 until the setters are called.
        /// </summary>
        public EndpointItemViewModel()
        {

        }

        public EndpointItemViewModel(EndpointDiscoveryMetadata metaData)
        {
            // Each lookup takes the first extension element whose XName equals the plain name, so
            // an element in an XML namespace does not match. A missing element yields null, which
            // becomes an empty string below.
            var endpointVersion = metaData.Extensions.FirstOrDefault(ext => ext.Name == "Version");
            var endpointDescription = metaData.Extensions.FirstOrDefault(ext => ext.Name == "Description");
            var endpointEndpointType = metaData.Extensions.FirstOrDefault(ext => ext.Name == "EndpointType");

            // Uri.Port gives the scheme's default port when the address has none, for example 80
            // for http.
            Host = metaData.Address.Uri.Host;
            Port = metaData.Address.Uri.Port;
            Description = endpointDescription != null ? endpointDescription.Value : string.Empty;
            // Joins only the local names of the contract types, so contracts IFoo and IBar give
            // "IFoo|IBar", and an empty contract list gives an empty string.
            Name = string.Join("|", metaData.ContractTypeNames.Select(x => x.Name));
            Version = endpointVersion != null ? endpointVersion.Value : string.Empty;
            EndpointType = endpointEndpointType != null ? endpointEndpointType.Value : string.Empty;

        }
    }
}
