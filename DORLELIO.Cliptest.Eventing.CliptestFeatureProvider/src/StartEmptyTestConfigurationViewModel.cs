/*
 * Lets a user edit the Workplace of a StartEmptyTestConfiguration: Update copies it in, the setter
 * raises PropertyChanged only on a change, and Save copies it into a new configuration.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class StartEmptyTestConfigurationViewModel : ConfigurationViewModelBase
    {
        private string _workplace;
        public string Workplace
        {
            get => _workplace;
            set
            {
                if (value == _workplace)
                {
                    return;
                }

                _workplace = value;
                RaisePropertyChanged("Workplace");
            }
        }
        public StartEmptyTestConfigurationViewModel() : base()
        {
        }

        public StartEmptyTestConfigurationViewModel(StartEmptyTestConfiguration configuration) : this()
        {
            Update(configuration);
        }

        /// <summary>
        /// Only Workplace is transferred; the Id and Name of the returned object are whatever its
        /// construction gives them.
        /// </summary>
        public StartEmptyTestConfiguration Save()
        {
            return new StartEmptyTestConfiguration()
            {
                Workplace = this.Workplace
            };
        }

        public void Update(StartEmptyTestConfiguration configuration)
        {
            // On null, the call is logged to both destinations and Workplace keeps its current
            // value.
            if (configuration == null)
            {
                Logger.Log(LogLevels.Fatal,
                    "Could not update StartEmptyTestConfigurationViewModel. configuration is null",
                    LogDestination.Both);
                return;
            }

            Workplace = configuration.Workplace;
        }
    }
}
