namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
    using DORLELIO.Cliptest.Base;
    using DORLELIO.Cliptest.Base.DataTypes.Enums;
    using DORLELIO.Cliptest.Base.Misc;
    using DORLELIO.Cliptest.Eventing;

    /// <summary>
    /// Represents the ViewModel of the configuration view of the HandleScanService
    /// </summary>
    public class HandleScanConfigurationViewModel : ConfigurationViewModelBase
    {
        /// <summary>
        /// The workplace
        /// </summary>
        private string _workplace;

        /// <summary>
        /// Gets or sets the workplace.
        /// </summary>
        /// <value>The workplace.</value>
        public string Workplace
        {
            get => _workplace;
            set
            {
                // String == compares content, so assigning the same text again raises no change
                // notification.
                if (value == _workplace)
                {
                    return;
                }

                _workplace = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="HandleScanConfigurationViewModel"/> class.
        /// </summary>
        public HandleScanConfigurationViewModel()
        {
        }

        /// <summary>
        /// Saves this instance.
        /// </summary>
        /// <returns>Returns the new settings of the referring configuration</returns>
        public HandleScanConfiguration Save()
        {
            // The workplace is copied without checks, so a null or empty value is saved unchanged.
            return new HandleScanConfiguration
                   {
                       Workplace = Workplace
                   };
        }

        /// <summary>
        /// Updates the  configuration
        /// </summary>
        /// <param name="configuration"></param>
        public void Update(HandleScanConfiguration configuration)
        {
            // A null configuration is logged as an error and keeps the previous workplace rather
            // than clearing it.
            if (configuration is null)
            {
                Logger.Log(LogLevels.Error, Global.Localization.Translations.TranslationHandleScanConfigurationNull);
                return;
            }

            Workplace = configuration.Workplace;
        }
    }
}
