/*
 * Edits the Workplace of a HideMessageConfiguration. Update, or the constructor that takes a
 * configuration, copies Workplace in, and the setter notifies bindings only on a real change. Save
 * returns a new configuration that holds just that value.
 */
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class HideMessageConfigurationViewModel : ConfigurationViewModelBase
    {
        #region Fields

        private string _workplace;
        #endregion

        #region Properties
        /// <summary>
        /// Workplace the message is hidden on
        /// </summary>
        public string Workplace
        {
            get
            {
                return _workplace;
            }
            set 
            {
                // An equal value returns early, so assigning the same workplace again raises no
                // PropertyChanged.
                if (value == _workplace)
                    return;
                
                _workplace = value;
                RaisePropertyChanged(nameof(Workplace));
            }
        }

        #endregion //Properties

        #region Constructors
        
        public HideMessageConfigurationViewModel() : base()
        {
        }

        /// <summary>
        /// Runs the parameterless constructor first, then loads the given configuration through
        /// Update.
        /// </summary>
        public HideMessageConfigurationViewModel(HideMessageConfiguration configuration) : this()
        {
            Update(configuration);
        }

        #endregion //Constructors

        #region Methods
        
        /// <summary>
        /// Builds and returns view configuration
        /// </summary>
        /// <returns></returns>
        public HideMessageConfiguration Save()
        {
            // Id and Name are not assigned, so only Workplace carries over from the view.
            return new HideMessageConfiguration()
            {
                Workplace = Workplace,
            };
        }

        /// <summary>
        /// Updates the view with loaded values
        /// </summary>
        /// <param name="configuration"></param>
        public void Update(HideMessageConfiguration configuration)
        {
            // With a null configuration the error is written to file, and Workplace keeps its
            // current value.
            if (configuration == null)
            {
                Logger.Log(LogLevels.Error, "Could not update HideMessageConfigurationViewModel. configuration is null", LogDestination.FILE);
                return;
            }

            Workplace = configuration.Workplace;            
        }


        #endregion //Methods
    }
}
