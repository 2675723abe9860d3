/*
 * Holds the editable settings of a scan-received configuration for a view: the workplace, the
 * pattern and the selected scanner message type. Each setter raises a change notification only
 * when the value differs. Update copies a ScanReceivedConfiguration into these properties, logging
 * a warning and changing nothing when given null. Save builds a new configuration from the current
 * values. AvailableScannerMessageTypes is copied in neither direction.
 */
using System.Collections.Generic;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
    /// <summary>
    /// View model for scan received configuration view
    /// </summary>
    public class ScanReceivedConfigurationViewModel : ConfigurationViewModelBase
    {
        #region attributes

        private string _workplace;
        private string _pattern;
        private List<ScannerMessageType> _availableScannerMessageTypes;
        private ScannerMessageType _selectedScannerMessageType;

        #endregion

        #region properties

        public string Workplace
        {
            get => _workplace;
            set
            {
                // Strings compare by value here, so assigning an equal string raises no
                // notification.
                if (value == _workplace)
                    return;
                _workplace = value;
                this.RaisePropertyChanged(nameof(Workplace));
            }
        }

        public string Pattern
        {
            get => _pattern;
            set
            {
                if (value == _pattern)
                    return;
                _pattern = value;
                this.RaisePropertyChanged(nameof(Pattern));
            }
        }

        public List<ScannerMessageType> AvailableScannerMessageTypes
        {
            get => _availableScannerMessageTypes;
            set
            {
                // List does not override Equals, so this compares references. A new list with the
                // same items still raises a notification, while changing items in the current list
                // raises none.
                if (Equals(value, _availableScannerMessageTypes)) return;
                _availableScannerMessageTypes = value;
                this.RaisePropertyChanged(nameof(AvailableScannerMessageTypes));
            }
        }

        public ScannerMessageType SelectedScannerMessageType
        {
            get => _selectedScannerMessageType;
            set
            {
                if (value == _selectedScannerMessageType)
                    return;
                _selectedScannerMessageType = value; 
                this.RaisePropertyChanged(nameof(SelectedScannerMessageType));
            }
        }

        #endregion

        #region methods

        /// <summary>
        /// A new object is created on each call, so later edits to this view model leave an already
        /// returned configuration unchanged.
        /// </summary>
        public ScanReceivedConfiguration Save()
        {
            return new ScanReceivedConfiguration
                   {
                       Workplace = Workplace,
                       Pattern = Pattern,
                       MessageType = SelectedScannerMessageType
                   };
        }

        public void Update(ScanReceivedConfiguration configuration)
        {
            if (configuration == null)
            {
                Logger.Log(LogLevels.Warn, "No scan received configuration to update from.", LogDestination.File);
                return;
            }
            // Assigning through the properties rather than the fields raises a notification for
            // each value that differs, so a bound view refreshes.
            Workplace = configuration.Workplace;
            Pattern = configuration.Pattern;
            SelectedScannerMessageType = configuration.MessageType;
        }

        #endregion
        
    }
}
