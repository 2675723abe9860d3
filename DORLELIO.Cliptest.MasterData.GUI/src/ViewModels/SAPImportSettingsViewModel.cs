/*
 * Holds six editable column-name settings for an SAP import and moves them to and from an
 * SAPImportConfig. Update copies a loaded config into the properties, skipping and logging any
 * value that is null or empty. Save builds a fresh config from whatever the properties hold.
 * Calling Save before Update, or after an Update that rejected some values, writes null for those
 * columns, since the backing fields start as null.
 */
using DORLELIO.Cliptest.Base.DataTypes.Configs.MasterData;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.MasterData.GUI.Properties;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    public class SAPImportSettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// The string != operator compares contents, so assigning an equal string, or null over
        /// null, leaves the field alone and raises no notification; the other five properties
        /// follow the same pattern.
        /// </summary>
        public string ZCreaModuleColumnKSK
        {
            get => zCreaModuleColumnKSK;
            set
            {
                if (value != zCreaModuleColumnKSK)
                {
                    zCreaModuleColumnKSK = value;
                    RaisePropertyChanged(nameof(ZCreaModuleColumnKSK));
                }
            }
        }

        public string ZCreaModuleColumnModule
        {
            get => zCreaModuleColumnModule;
            set
            {
                if (value != zCreaModuleColumnModule)
                {
                    zCreaModuleColumnModule = value;
                    RaisePropertyChanged(nameof(ZCreaModuleColumnModule));
                }
            }
        }

        public string ZCreaColumnKSK
        {
            get => zCreaColumnKSK;
            set
            {
                if (value != zCreaColumnKSK)
                {
                    zCreaColumnKSK = value;
                    RaisePropertyChanged(nameof(ZCreaColumnKSK));
                }
            }
        }

        public string ZCreaColumnLIUMF
        {
            get => zCreaColumnLIUMF;
            set
            {
                if (value != zCreaColumnLIUMF)
                {
                    zCreaColumnLIUMF = value;
                    RaisePropertyChanged(nameof(ZCreaColumnLIUMF));
                }
            }
        }

        public string OGCColumnLED
        {
            get => ogcColumnLED;
            set
            {
                if (value != ogcColumnLED)
                {
                    ogcColumnLED = value;
                    RaisePropertyChanged(nameof(OGCColumnLED));
                }
            }
        }

        public string OGCColumnModule
        {
            get => ogcColumnModule;
            set
            {
                if (value != ogcColumnModule)
                {
                    ogcColumnModule = value;
                    RaisePropertyChanged(nameof(OGCColumnModule));
                }
            }
        }



        public SAPImportSettingsViewModel()
        {

        }

        /// <summary>
        /// Returns a new config object on every call, so later edits in the view model do not alter
        /// a config already returned.
        /// </summary>
        public SAPImportConfig Save()
        {
            return new SAPImportConfig()
            {
                OGCColumnLED = OGCColumnLED,
                OGCColumnModule = OGCColumnModule,
                ZCreaColumnKSK = ZCreaColumnKSK,
                ZCreaColumnLIUMF = ZCreaColumnLIUMF,
                ZCreaModuleColumnKSK = ZCreaModuleColumnKSK,
                ZCreaModuleColumnModule = ZCreaModuleColumnModule,
            };
        }

        /// <summary>
        /// Each of the six values is checked on its own, so one bad entry does not stop the others
        /// from loading. Passing a null config throws at the first member access.
        /// </summary>
        public void Update(SAPImportConfig config)
        {
            // A null or empty entry is logged with the property name filled into the resource
            // format string, and the property keeps its previous value; for example an empty
            // OGCColumnLED on a fresh instance leaves it null.
            if (string.IsNullOrEmpty(config.OGCColumnLED))
            {
                Logger.Log(Base.DataTypes.Enums.LogLevels.Error, string.Format(Resources.SAPImportSettingsError, nameof(OGCColumnLED)));
            }
            else
            {
                // Assigning through the property rather than the field lets the setter raise its
                // change notification.
                OGCColumnLED = config.OGCColumnLED;
            }
            // Same check as above on one line: on failure the error names OGCColumnModule and
            // nothing is assigned.
            if (string.IsNullOrEmpty(config.OGCColumnModule)) Logger.Log(Base.DataTypes.Enums.LogLevels.Error, string.Format(Resources.SAPImportSettingsError, nameof(OGCColumnModule))); else OGCColumnModule = config.OGCColumnModule;
            if (string.IsNullOrEmpty(config.ZCreaColumnKSK)) Logger.Log(Base.DataTypes.Enums.LogLevels.Error, string.Format(Resources.SAPImportSettingsError, nameof(ZCreaColumnKSK))); else ZCreaColumnKSK = config.ZCreaColumnKSK;
            if (string.IsNullOrEmpty(config.ZCreaColumnLIUMF))
            {
                Logger.Log(Base.DataTypes.Enums.LogLevels.Error, string.Format(Resources.SAPImportSettingsError, nameof(ZCreaColumnLIUMF)));
            }
            else
            {
                ZCreaColumnLIUMF = config.ZCreaColumnLIUMF;
            }
            if (string.IsNullOrEmpty(config.ZCreaModuleColumnKSK))
            {
                Logger.Log(Base.DataTypes.Enums.LogLevels.Error, string.Format(Resources.SAPImportSettingsError, nameof(ZCreaModuleColumnKSK)));
            }
            else
            {
                ZCreaModuleColumnKSK = config.ZCreaModuleColumnKSK;
            }
            if (string.IsNullOrEmpty(config.ZCreaModuleColumnModule))
            {
                Logger.Log(Base.DataTypes.Enums.LogLevels.Error, string.Format(Resources.SAPImportSettingsError, nameof(ZCreaModuleColumnModule)));
            }
            else
            {
                ZCreaModuleColumnModule = config.ZCreaModuleColumnModule;
            }
        }
        /// <summary>
        /// Backing fields for the properties above; they stay null until set through a property or
        /// Update.
        /// </summary>
        private string zCreaModuleColumnKSK;

        private string zCreaModuleColumnModule;

        private string zCreaColumnKSK;

        private string zCreaColumnLIUMF;

        private string ogcColumnLED;

        private string ogcColumnModule;
    }
}
