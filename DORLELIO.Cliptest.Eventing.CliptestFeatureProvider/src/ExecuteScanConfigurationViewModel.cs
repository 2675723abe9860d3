/*
 * Holds the editable Workplace and ScanData of an ExecuteScanConfiguration for a view and copies
 * them in both directions. Update, or the constructor that takes a configuration, fills the
 * properties from a stored configuration. Each setter raises change notification only when the
 * value differs. Save builds a new configuration from the current values.
 */
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class ExecuteScanConfigurationViewModel : ConfigurationViewModelBase
    {
        #region Fields

        private string _workplace;
        private string _scanData;
        #endregion //Fields

        #region Properties

        /// <summary>
        /// Workplace the scan is executed on
        /// </summary>
        public string Workplace
        {
            get
            {
                return _workplace;
            }
            set
            {
                // The comparison comes first so that assigning the same string again, for example
                // when Update reloads an unchanged value, sends no notification to bindings.
                if (value == _workplace)
                    return;

                _workplace = value;
                RaisePropertyChanged(nameof(Workplace));
            }
        }

        public string ScanData
        {
            get
            {
                return _scanData;
            }
            set
            {
                if (value == _scanData)
                    return;

                _scanData = value;
                RaisePropertyChanged(nameof(ScanData));
            }
        }
        #endregion //Properties

        #region Constructors

        public ExecuteScanConfigurationViewModel() : base()
        {
        }

        /// <summary>
        /// Runs the parameterless constructor first, so any base setup is done before values are
        /// copied in.
        /// </summary>
        public ExecuteScanConfigurationViewModel(ExecuteScanConfiguration configuration) : this()
        {
            Update(configuration);
        }

        #endregion //Constructors

        #region Methods

        /// <summary>
        /// Builds and returns view configuration
        /// </summary>
        /// <returns></returns>
        public ExecuteScanConfiguration Save()
        {
            // Only Workplace and ScanData are set on the new object; Id and Name are not assigned
            // here.
            return new ExecuteScanConfiguration()
            {
                Workplace = Workplace,
                ScanData = ScanData
            };
        }

        /// <summary>
        /// Updates the view with loaded values
        /// </summary>
        /// <param name="configuration"></param>
        public void Update(ExecuteScanConfiguration configuration)
        {
            // A null configuration is logged to file, and both properties keep their current
            // values.
            if (configuration == null)
            {
                Logger.Log(LogLevels.Error, "Could not update ExecuteScanConfigurationViewModel. configuration is null", LogDestination.FILE);
                return;
            }

            Workplace = configuration.Workplace;
            ScanData = configuration.ScanData;
        }
        #endregion //Methods
    }
}
