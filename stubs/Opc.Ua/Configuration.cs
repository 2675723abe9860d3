// Stand-in for the OPC UA .NET stack (OPC Foundation, not served): application configuration, endpoints, identities and discovery.
// No security: certificates are neither made nor checked; every endpoint is SecurityPolicy None.
using System.Security.Cryptography.X509Certificates;
using System.Xml.Linq;

namespace Opc.Ua
{
    public class ApplicationConfiguration
    {
        public string ApplicationName { get; set; }
        public string ApplicationUri { get; set; }
        public ApplicationType ApplicationType { get; set; }
        public ServerConfiguration ServerConfiguration { get; set; }
        public ClientConfiguration ClientConfiguration { get; set; }
        public CertificateValidator CertificateValidator { get; set; } = new CertificateValidator();

        /// <summary>Reads ApplicationName, ApplicationUri and ApplicationType of an SDK configuration file.</summary>
        public static Task<ApplicationConfiguration> Load(string filePath, ApplicationType applicationType, Type systemType)
        {
            // Only ApplicationName, ApplicationUri and ApplicationType are read, and all other
            // sections, ServerConfiguration among them, are left unset; systemType is unused. The
            // SDK deserializes the whole file into this type.
            var root = XDocument.Load(filePath).Root;
            string Value(string name) => root.Elements().FirstOrDefault(e => e.Name.LocalName == name)?.Value;
            var type = Value(nameof(ApplicationType))?.Split('_')[0];
            return Task.FromResult(new ApplicationConfiguration
            {
                ApplicationName = Value(nameof(ApplicationName)),
                ApplicationUri = Value(nameof(ApplicationUri)),
                ApplicationType = type != null ? Enum.Parse<ApplicationType>(type) : applicationType,
                ClientConfiguration = new ClientConfiguration()
            });
        }
    }

    public class ServerConfiguration
    {
        public StringCollection BaseAddresses { get; set; } = new StringCollection();
        public StringCollection AlternateBaseAddresses { get; set; } = new StringCollection();
    }

    public class ClientConfiguration
    {
        public int DefaultSessionTimeout { get; set; } = 60000;
    }

    public delegate void CertificateValidationEventHandler(CertificateValidator sender, CertificateValidationEventArgs e);

    public class CertificateValidationEventArgs : EventArgs
    {
        public ServiceResult Error { get; set; }
        public X509Certificate2 Certificate { get; set; }
        public bool Accept { get; set; }
    }

    /// <summary>Never raises CertificateValidation: the stand-in exchanges no certificates.</summary>
    public class CertificateValidator
    {
        public event CertificateValidationEventHandler CertificateValidation;
        /// <summary>
        /// Does nothing here, while the SDK's Update loads the certificate stores and trust lists
        /// named by the configuration.
        /// </summary>
        public Task Update(ApplicationConfiguration configuration) => Task.CompletedTask;
    }

    public class ApplicationDescription
    {
        public string ApplicationUri { get; set; }
        public LocalizedText ApplicationName { get; set; }
        public ApplicationType ApplicationType { get; set; }
        public StringCollection DiscoveryUrls { get; set; } = new StringCollection();
    }

    public class ApplicationDescriptionCollection : List<ApplicationDescription> { }

    public class EndpointDescription
    {
        public string EndpointUrl { get; set; }
        public ApplicationDescription Server { get; set; } = new ApplicationDescription();
        public MessageSecurityMode SecurityMode { get; set; } = MessageSecurityMode.None;
        public string SecurityPolicyUri { get; set; } = SecurityPolicies.None;
        public EndpointDescription() { }
        public EndpointDescription(string url) { EndpointUrl = url; }
    }

    public class EndpointDescriptionCollection : List<EndpointDescription> { }

    public class EndpointConfiguration
    {
        public int OperationTimeout { get; set; } = 120000;
        public static EndpointConfiguration Create(ApplicationConfiguration applicationConfiguration) => new EndpointConfiguration();
    }

    public class ConfiguredEndpointCollection { }

    public class ConfiguredEndpoint
    {
        public EndpointDescription Description { get; }
        public EndpointConfiguration Configuration { get; }
        public Uri EndpointUrl { get; }

        public ConfiguredEndpoint(ConfiguredEndpointCollection collection, EndpointDescription description, EndpointConfiguration configuration)
        {
            Description = description;
            Configuration = configuration ?? new EndpointConfiguration();
            EndpointUrl = new Uri(description.EndpointUrl);
        }
    }

    public interface IUserIdentity
    {
        string DisplayName { get; }
        UserTokenType TokenType { get; }
    }

    public class UserIdentity : IUserIdentity
    {
        public string DisplayName { get; }
        public UserTokenType TokenType { get; }
        public UserIdentity() { DisplayName = "Anonymous"; TokenType = UserTokenType.Anonymous; }
        /// <summary>
        /// The password is dropped, so it never reaches the server; the SDK's UserIdentity keeps it
        /// in a UserNameIdentityToken.
        /// </summary>
        public UserIdentity(string username, string password) { DisplayName = username; TokenType = UserTokenType.UserName; }
    }

    /// <summary>Asks the server that listens at the URL (this or another process) over the stand-in's wire.</summary>
    public class DiscoveryClient : IDisposable
    {
        private readonly Uri _url;
        private DiscoveryClient(Uri url) { _url = url; }
        public static DiscoveryClient Create(Uri discoveryUrl) => new DiscoveryClient(discoveryUrl);

        private Array Ask(Operation operation)
        {
            using var channel = ClientChannel.Open(_url.ToString());
            return (Array)channel.Request(operation);
        }

        /// <summary>
        /// serverUris is not sent, so every server comes back unfiltered; the SDK passes it to the
        /// server as a filter.
        /// </summary>
        public ApplicationDescriptionCollection FindServers(StringCollection serverUris)
        {
            var servers = new ApplicationDescriptionCollection();
            servers.AddRange(Ask(Operation.FindServers).Cast<ApplicationDescription>());
            return servers;
        }

        public EndpointDescriptionCollection GetEndpoints(StringCollection profileUris)
        {
            var endpoints = new EndpointDescriptionCollection();
            endpoints.AddRange(Ask(Operation.GetEndpoints).Cast<EndpointDescription>());
            return endpoints;
        }

        public void Close() { }
        public void Dispose() { }
    }
}
