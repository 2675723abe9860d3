using System;

namespace DORLELIO.Licensing
{
    /// <summary>
    /// Represents activatino data for a license.
    /// </summary>
    [Serializable]
    public class ProductActivationData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ProductActivationData"/> class.
        /// </summary>
        public ProductActivationData()
        {
        }

        /// <summary>
        /// Gets or sets the name of the module.
        /// </summary>
        /// <value>The name of the module.</value>
        public String ModuleName { get; set; }

        /// <summary>
        /// Gets or sets the license key.
        /// </summary>
        /// <value>The license key.</value>
        public String LicenseKey { get; set; }

        /// <summary>
        /// Gets or sets the installation Id.
        /// </summary>
        /// <value>The installation id.</value>
        public String InstallationId { get; set; }

        /// <summary>
        /// Gets or sets the activation key.
        /// </summary>
        /// <value>The activation key.</value>
        public String ActivationKey { get; set; }
    }
}
