/*
 * Copies the eleven network settings between a ConfigModel and this page's properties. Update
 * fills the page from a model. Save writes the page into the model that the caller passes and
 * leaves that model's other settings untouched.
 */
using DORLELIO.PrintProcessor.Base.DataTypes.Settings;

namespace DORLELIO.PrintProcessor.Configurator.ViewModels.Network
{
    /// <summary>
    /// Web interface, WCF host and raw IP printing settings. Values are loaded with Update and written back with Save.
    /// </summary>
    public class NetworkViewModel : ValidationViewModelBase
    {
        /// <summary>
        /// These are plain auto-properties that raise no change notification of their own. Bindings
        /// pick up new values only through the notification at the end of Update.
        /// </summary>
        public bool WebInterfaceHttp { get; set; }
        public bool WebInterfaceHttps { get; set; }
        public int WebInterfaceHttpPort { get; set; }
        public int WebInterfaceHttpsPort { get; set; }
        public string CertificatePath { get; set; }
        public string CertificatePassword { get; set; }
        public bool WcfHost { get; set; }
        public int WcfHostPort { get; set; }
        public bool WcfMexUse { get; set; }
        public int WcfMexPort { get; set; }
        public int RawIpPort { get; set; }

        /// <summary>
        /// Takes its values from the given model, which must not be null; it copies the same eleven
        /// properties as Save, in the same order.
        /// </summary>
        public void Update(ConfigModel settings)
        {
            WebInterfaceHttp = settings.WebInterfaceHttp;
            WebInterfaceHttps = settings.WebInterfaceHttps;
            WebInterfaceHttpPort = settings.WebInterfaceHttpPort;
            WebInterfaceHttpsPort = settings.WebInterfaceHttpsPort;
            CertificatePath = settings.CertificatePath;
            CertificatePassword = settings.CertificatePassword;
            WcfHost = settings.WcfHost;
            WcfHostPort = settings.WcfHostPort;
            WcfMexUse = settings.WcfMexUse;
            WcfMexPort = settings.WcfMexPort;
            RawIpPort = settings.RawIpPort;
            // The page shows the new values: one notification for all properties.
            RaisePropertyChanged(string.Empty);
        }

        /// <summary>
        /// Only fills the given model: nothing is stored here, and this method copies the ports
        /// without any range check.
        /// </summary>
        public void Save(ConfigModel settings)
        {
            settings.WebInterfaceHttp = WebInterfaceHttp;
            settings.WebInterfaceHttps = WebInterfaceHttps;
            settings.WebInterfaceHttpPort = WebInterfaceHttpPort;
            settings.WebInterfaceHttpsPort = WebInterfaceHttpsPort;
            settings.CertificatePath = CertificatePath;
            settings.CertificatePassword = CertificatePassword;
            settings.WcfHost = WcfHost;
            settings.WcfHostPort = WcfHostPort;
            settings.WcfMexUse = WcfMexUse;
            settings.WcfMexPort = WcfMexPort;
            settings.RawIpPort = RawIpPort;
        }
    }
}
