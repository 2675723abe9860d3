/*
 * Capability settings that carry a text message, alongside an identifier and a display name,
 * declared as Setting-attributed properties on a SettingsBase.
 */
using DORLELIO.Library.Settings;
using DORLELIO.Cliptest.Eventing.Interfaces;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class HttpMessageConfiguration : SettingsBase, ICapabilityConfiguration
    {
        [Setting]
        public Guid Id { get; set; }

        [Setting("")]
        public string Name { get; set; }

        [Setting("")]
        public string Message { get; set; }
    }
}
