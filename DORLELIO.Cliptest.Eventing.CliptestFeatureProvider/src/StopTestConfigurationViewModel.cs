/*
 * Lets a user edit the Workplace of a StopTestConfiguration in the same way as the
 * start-empty-test editor: Update copies the value in, the setter notifies only on a change, and
 * Save writes it to a new object.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    public class StopTestConfigurationViewModel : ConfigurationViewModelBase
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
        public StopTestConfigurationViewModel() : base()
        {
        }

        public StopTestConfigurationViewModel(StopTestConfiguration configuration) : this()
        {
            Update(configuration);
        }

        /// <summary>
        /// Id and Name are not copied, so the returned object carries only Workplace from this view
        /// model.
        /// </summary>
        public StopTestConfiguration Save()
        {
            return new StopTestConfiguration()
            {
                Workplace = this.Workplace
            };
        }

        public void Update(StopTestConfiguration configuration)
        {
            // A null configuration is logged at Fatal level and ignored, leaving Workplace as it
            // was.
            if (configuration == null)
            {
                Logger.Log(LogLevels.Fatal,
                    "Could not update StopTestConfigurationViewModel. configuration is null",
                    LogDestination.Both);
                return;
            }

            Workplace = configuration.Workplace;
        }
    }
}
