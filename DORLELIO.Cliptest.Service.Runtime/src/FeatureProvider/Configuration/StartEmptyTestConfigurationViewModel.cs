using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
    /// <summary>
    /// ViewModel, zur Pflege der Startkonfiguration einer leeren Messung.
    /// </summary>
    public class StartEmptyTestConfigurationViewModel : ConfigurationViewModelBase
    {
        private string workplace;
        /// <summary>
        /// Der Arbeitsplatzname
        /// </summary>
        public string Workplace
        {
            get => this.workplace;
            set
            {
                // Strings compare by value, so assigning equal text raises no change notification.
                if (value != this.workplace)
                {
                    this.workplace = value;
                    this.RaisePropertyChanged("Workplace");
                }
            }
        }

        /// <summary>
        /// Aktualisiert die Werte der Komponenten entsprechend der übergebenen Konfiguration
        /// </summary>
        public void Update(StartEmptyTestConfiguration configuration)
        {
            // A null configuration keeps the current workplace; the error is only logged and never
            // thrown.
            if (configuration != null)
            {
                this.Workplace = configuration.Workplace;
            }
            else
            {
                Logger.Log(LogLevels.Error, "Die Konfiguration ist 'null'.");
            }
        }

        /// <summary>
        /// Erzeugt eine bestätigte <see cref="StartEmptyTestConfiguration"/> aus den eingestellten Werten der View-Komponenten
        /// </summary>
        public StartEmptyTestConfiguration Save()
        {
            // Save always builds a new object, so later edits here do not change a configuration
            // that was already returned.
            StartEmptyTestConfiguration result = new StartEmptyTestConfiguration();

            result.Workplace = this.Workplace;

            return (result);
        }
    }
}
