/*
 * Holds the workplace and counter type edited for a reset-counter feature and converts them to and
 * from ResetCounterConfiguration. Update copies a stored configuration into the properties and
 * Save builds a fresh configuration from them, so Update followed by Save yields an object
 * carrying the same two values.
 */
using DORLELIO.Cliptest.Base.DataTypes.Configuration;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.Configuration;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
    public class ResetCounterConfigurationViewModel : ConfigurationViewModelBase
    {
        private string workplace;
        private DORLELIO.Cliptest.Base.DataTypes.Enums.CounterType counterType;

        public string Workplace
        {
            get
            {
                return workplace;
            }
            set
            {
                // Equal values return early, so RaisePropertyChanged runs only on a real change;
                // strings compare by content, so assigning an equal copy raises nothing.
                if (value == workplace)
                    return;
                workplace = value;
                RaisePropertyChanged(nameof(Workplace));
            }
        }

        public DORLELIO.Cliptest.Base.DataTypes.Enums.CounterType CounterContextType
        {
            get
            {
                return counterType;
            }
            set
            {
                if (value == counterType)
                    return;
                counterType = value;
                RaisePropertyChanged(nameof(CounterContextType));
            }
        }

        public ResetCounterConfigurationViewModel()
        {
        }

        /// <summary>
        /// Each call returns a new object, so later edits in the view model do not reach a
        /// configuration already returned.
        /// </summary>
        public ResetCounterConfiguration Save()
        {
            return new ResetCounterConfiguration()
            {
                Workplace = Workplace,
                CounterType = CounterContextType
            };
        }

        public void Update(ResetCounterConfiguration configuration)
        {
            // On null the current property values are kept rather than reset, and only a warning
            // is logged.
            if (configuration == null)
            {
                Logger.Log(LogLevels.Warn, "Can't load FeatureProvider without saved configuration. Property values might be wrong.");
                return;
            }
            // Assigning through the properties rather than the fields lets each differing value
            // pass through its setter's change notification.
            Workplace = configuration.Workplace;
            CounterContextType = configuration.CounterType;
        }
    }
}
