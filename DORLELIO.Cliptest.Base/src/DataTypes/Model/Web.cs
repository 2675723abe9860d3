using System.Collections.Generic;
using DORLELIO.Library.Settings;
using DORLELIO.Cliptest.Base.DataTypes.Configs;

// members the web pages (047) read
namespace DORLELIO.Cliptest.Base.DataTypes.Configs
{
    public partial class PrinterEventing
    {
        public string Name { get; set; }
    }
}

namespace DORLELIO.Cliptest.Base.DataTypes.Configs.Service
{
    public partial class AppConfigService
    {
        /// <summary>Web login of domain users through LDAP instead of the domain's account store.</summary>
        [Setting(false)]
        public bool WebUseLdapDomainAuth { get; set; }
    }
}

namespace DORLELIO.Cliptest.Base.ClientSettings
{
    public partial class ClientSettings
    {
        /// <summary>Labels a test of this client can be printed with.</summary>
        public List<PrinterEventing> PrintingEvents { get; set; } = new List<PrinterEventing>();
    }
}
