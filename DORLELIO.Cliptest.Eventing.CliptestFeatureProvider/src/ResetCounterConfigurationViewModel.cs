/*
 * Edits the Workplace and counter type of a ResetCounterConfiguration. Update copies both in
 * through their setters, which notify bindings only when a value actually changes. Save returns a
 * new configuration built from them. The counter type is named CounterContextType here and
 * CounterType in the configuration.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class ResetCounterConfigurationViewModel : ConfigurationViewModelBase
    {
        #region Fields

        private string _workplace;
        private CounterType _counterContextType;
        #endregion

        #region Properties
        /// <summary>
        /// Workplace the counter is reset on
        /// </summary>
        public string Workplace
        {
            get
            {
                return _workplace;
            }
            set 
            {
                // Returning early on an equal value keeps PropertyChanged from firing when nothing
                // changes. CounterContextType below makes the same test with the condition
                // inverted.
                if (value == _workplace)
                    return;
                
                _workplace = value;
                RaisePropertyChanged(nameof(Workplace));
            }
        }

        public CounterType CounterContextType
        {
            get
            {
                return _counterContextType;
            }
            set
            {
                if (value != _counterContextType)
                {
                    _counterContextType = value;
                    RaisePropertyChanged(nameof(CounterContextType));
                }
            }
        }

        #endregion //Properties

        #region Constructors
        
        public ResetCounterConfigurationViewModel() : base()
        {
        }

        /// <summary>
        /// Runs the parameterless constructor first, then loads the given configuration through
        /// Update.
        /// </summary>
        public ResetCounterConfigurationViewModel(ResetCounterConfiguration configuration) : this()
        {
            Update(configuration);
        }

        #endregion //Constructors

        #region Methods
        
        /// <summary>
        /// Builds and returns view configuration
        /// </summary>
        /// <returns></returns>
        public ResetCounterConfiguration Save()
        {
            // Id and Name are not set on the returned object.
            return new ResetCounterConfiguration()
            {
                Workplace = Workplace,
                CounterType = CounterContextType
            };
        }

        /// <summary>
        /// Updates the view with loaded values
        /// </summary>
        /// <param name="configuration"></param>
        public void Update(ResetCounterConfiguration configuration)
        {
            // Null input is logged to file, and both properties keep their current values.
            if (configuration == null)
            {
                Logger.Log(LogLevels.Error, "Could not update ResetCounterConfigurationViewModel. configuration is null", LogDestination.FILE);
                return;
            }

            Workplace = configuration.Workplace;
            // The enum value is copied as it is, with no check that it matches a defined
            // CounterType member.
            CounterContextType = configuration.CounterType;
        }


        #endregion //Methods
    }
}
