/*
 * Holds the prefix and the to-client and from-client values of one scanner address stamp mapping
 * for editing. Each setter acts only when the value differs: it stores it, raises a
 * property-changed notification and sets SettingsViewModel.SettingsChanged. Load copies a mapping
 * in through those setters, and Save builds a new mapping from the current values.
 */
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.Service.GUI.ViewModels
{
    internal class ScannerAddressStampMappingViewModel : ViewModelBase
    {
        private string prefix;
        private string toClient;
        private string fromClient;

        public string Prefix
        {
            get
            {
                return prefix;
            }
            set
            {
                // Assigning an equal string does nothing, so the settings stay unmarked.
                if (value != prefix)
                {
                    prefix = value;
                    RaisePropertyChanged("Prefix");
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        public string ToClient
        {
            get
            {
                return toClient;
            }
            set
            {
                if (value != toClient)
                {
                    toClient = value;
                    RaisePropertyChanged("ToClient");
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        public string FromClient
        {
            get
            {
                return fromClient;
            }
            set
            {
                if (value != fromClient)
                {
                    fromClient = value;
                    RaisePropertyChanged("FromClient");
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        public ScannerAddressStampMappingViewModel()
        {
        }

        /// <summary>
        /// Save returns a new object and leaves the mapping given to Load unchanged.
        /// </summary>
        public ScannerAddressStampMapping Save()
        {
            return new ScannerAddressStampMapping(Prefix, ToClient, FromClient);
        }

        /// <summary>
        /// Because Load uses the setters, any differing value, including the first load over null
        /// fields, raises notifications and marks settings changed; a null mapping throws.
        /// </summary>
        public void Load(ScannerAddressStampMapping mapping)
        {
            Prefix = mapping.Prefix;
            FromClient = mapping.FromClient;
            ToClient = mapping.ToClient;
        }
    }
}
