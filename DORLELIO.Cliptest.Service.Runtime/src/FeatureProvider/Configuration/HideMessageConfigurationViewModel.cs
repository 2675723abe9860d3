/*
 * Holds an editable workplace value and converts it to and from a HideMessageConfiguration. Update
 * copies the workplace in, Save builds a new configuration from it, and the setter raises a change
 * notification only when the value changes.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.EventArgs;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
    public class HideMessageConfigurationViewModel : ConfigurationViewModelBase
    {
        // Data Members
        private string _workplace;

        // Methods
        public HideMessageConfigurationViewModel()
        {
        }

        /// <summary>
        /// Each call returns a new object, so later edits here do not change a configuration that
        /// was already saved.
        /// </summary>
        public HideMessageConfiguration Save() =>
            new HideMessageConfiguration()
            {
                Workplace = Workplace
            };

        public void Update(HideMessageConfiguration configuration)
        {
            if (configuration == null)
            {
                // A null configuration is logged and leaves the current workplace unchanged.
                Logger.Log(LogLevels.Error, "HideMessageConfigurationViewModel.Update: no configuration given.", LogDestination.File | LogDestination.EventLog);
                return;
            }
            // Assigning through the property, not the field, lets listeners get the change
            // notification.
            Workplace = configuration.Workplace;
        }

        // Getter / Setter
        public string Workplace
        {
            get => _workplace;
            set
            {
                // String equality compares by value, so assigning the same text again raises no
                // notification.
                if (value == _workplace) return;
                _workplace = value;
                RaisePropertyChanged(nameof(Workplace));
            }
        }
    }
}
