/*
 * Editable, change-notifying copy of a ScanReceivedConfiguration's Workplace, LoginUser, Pattern
 * and MessageType, for a bound view. The parameterless constructor fills the list of message types
 * offered for selection. The configuration constructor chains to it, so that list already exists,
 * and then calls Update to copy the values in. Save goes the other way and builds a fresh
 * configuration from the four edited values; it does not write Id or Name. Each setter returns
 * early on an equal value, so unchanged input raises no PropertyChanged.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using System.Collections.Generic;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class ScanReceivedConfigurationViewModel : ConfigurationViewModelBase
    {
        private string _workplace;
        public string Workplace
        {
            get => _workplace;
            set
            {
                if (value == _workplace) return;
                _workplace = value;
                RaisePropertyChanged(nameof(Workplace));
            }
        }

        private string _loginUser;
        public string LoginUser
        {
            get => _loginUser;
            set
            {
                if (value == _loginUser) return;
                _loginUser = value;
                RaisePropertyChanged(nameof(LoginUser));
            }
        }

        private string _pattern;
        public string Pattern
        {
            get => _pattern;
            set
            {
                if (value == _pattern) return;
                _pattern = value;
                RaisePropertyChanged(nameof(Pattern));
            }
        }

        private List<ScannerMessageType> _availableScannerMessageTypes;
        public List<ScannerMessageType> AvailableScannerMessageTypes
        {
            get => _availableScannerMessageTypes;
            set
            {
                // The comparison is by reference, so assigning a new list that holds the same
                // items still raises a change.
                if (value == _availableScannerMessageTypes) return;
                _availableScannerMessageTypes = value;
                RaisePropertyChanged(nameof(AvailableScannerMessageTypes));
            }
        }

        private ScannerMessageType _selectedScannerMessageType;
        public ScannerMessageType SelectedScannerMessageType
        {
            get => _selectedScannerMessageType;
            set
            {
                if (value == _selectedScannerMessageType) return;
                _selectedScannerMessageType = value;
                RaisePropertyChanged(nameof(SelectedScannerMessageType));
            }
        }

        public ScanReceivedConfigurationViewModel()
        {
            // Six values are offered here, but the SelectedScannerMessageType setter does not
            // check against this list, so Update can select whatever value the configuration
            // holds.
            AvailableScannerMessageTypes = new List<ScannerMessageType>
            {
                ScannerMessageType.CARRIER_IN,
                ScannerMessageType.COMMENT_DELETE,
                ScannerMessageType.COMMENT_NEW,
                ScannerMessageType.Login,
                ScannerMessageType.Logout,
                ScannerMessageType.CARRIER_READY
            };
        }

        public ScanReceivedConfigurationViewModel(ScanReceivedConfiguration configuration) : this()
        {
            Update(configuration);
        }

        public ScanReceivedConfiguration Save()
        {
            // MessageType is taken from SelectedScannerMessageType, while the other three
            // properties copy across under the same names.
            return new ScanReceivedConfiguration
            {
                Workplace = Workplace,
                Pattern = Pattern,
                MessageType = SelectedScannerMessageType,
                LoginUser = LoginUser
            };
        }

        public void Update(ScanReceivedConfiguration configuration)
        {
            // With null, the error is logged to the console and all current values stay as they
            // were.
            if (configuration == null)
            {
                Logger.Log(LogLevels.Error, "Could not update ScanReceivedConfigurationViewModel. configuration is null", LogDestination.Console);
                return;
            }

            Workplace = configuration.Workplace;
            Pattern = configuration.Pattern;
            SelectedScannerMessageType = configuration.MessageType;
            LoginUser = configuration.LoginUser;
        }
    }
}
