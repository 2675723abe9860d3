// Written for the build (missing from the first commit): AddressStampMappingsViewModel's item and the interface SettingsViewModel
// holds it by; the item is ScannerAddressStampMappingViewModel under the name this version uses.
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Service.GUI.ViewModels;

namespace DORLELIO.Cliptest.ServiceConfigurator
{
    internal class AddressStampMappingViewModel : ScannerAddressStampMappingViewModel
    {
        public AddressStampMappingViewModel(string prefix, string fromClient, string toClient)
        {
            Prefix = prefix;
            FromClient = fromClient;
            ToClient = toClient;
        }

        public AddressStampMappingViewModel(ScannerAddressStampMapping mapping) => Load(mapping);
    }

    internal partial class AddressStampMappingsViewModel : IAddessStampMapping
    {
        public void Update(IEnumerable<ScannerAddressStampMapping> mappings) => SetMappings(mappings);
    }
}

namespace DORLELIO.Cliptest.Service.GUI.ViewModels
{
    internal interface IAddessStampMapping
    {
        List<ScannerAddressStampMapping> Save();
        void Update(IEnumerable<ScannerAddressStampMapping> mappings);
    }
}
