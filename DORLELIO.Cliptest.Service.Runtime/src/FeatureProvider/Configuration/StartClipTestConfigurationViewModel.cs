using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration
{
    /// <summary>
    /// Holds the workplace and variant for starting a clip test. Update copies them in from a
    /// configuration, and Save copies them out.
    /// </summary>
    public class StartClipTestConfigurationViewModel : ConfigurationViewModelBase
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
                // Strings compare by value here, so assigning equal text raises no change
                // notification.
                if (value != this.workplace)
                {
                    this.workplace = value;
                    this.RaisePropertyChanged("Workplace");
                }
            }
        }

        private string variant;
        /// <summary>
        /// Der Name der Variante, in dessen Kontext die Messung gestartet werden soll.
        /// </summary>
        public string Variant
        {
            get => this.variant;
            set
            {
                if (this.variant != value)
                {
                    this.variant = value;
                    this.RaisePropertyChanged("Variant");
                }
            }
        }


        /// <summary>
        /// Aktualisiert die Werte der Komponenten entsprechend der übergebenen Konfiguration
        /// </summary>
        public void Update(StartClipTestConfiguration configuration)
        {
            // A null configuration leaves the current values untouched; it is only logged and
            // never thrown.
            if (configuration != null)
            {
                this.Workplace = configuration.Workplace;
                this.Variant = configuration.Variant;
            }
            else
            {
                Logger.Log(LogLevels.Error, "Die Konfiguration ist 'null'.");
            }
        }

        /// <summary>
        /// Erzeugt eine bestätigte <see cref="StartClipTestConfiguration"/> aus den eingestellten Werten der View-Komponenten
        /// </summary>
        public StartClipTestConfiguration Save()
        {
            // Save always builds a new object, so later edits in the view model do not alter a
            // configuration that was already saved.
            StartClipTestConfiguration result = new StartClipTestConfiguration();

            result.Workplace = this.Workplace;
            result.Variant = this.Variant;

            return (result);
        }
    }
}
