/*
 * Defines the CSV backend's settings: two path strings marked as settings on top of the shared
 * backend settings base, plus a factory for a default instance.
 */
using DORLELIO.Cliptest.Service.Backend.Base;
using DORLELIO.Library.Settings;
using System;

namespace DORLELIO.Cliptest.Service.Backend.Csv
{
    [Serializable]
    public class Settings : BackendSettingsBase
    {
        [Setting("")]
        public string WorkingPath { get; set; }

        [Setting("")]
        public string CsvFilesPath { get; set; }

        public Settings():base()
        {

        }

        /// <summary>
        /// Returns a fresh instance holding only what the constructors assign.
        /// </summary>
        public static Settings GetDefaults()
        {
            var result = new Settings();
            return result;
        }
    }
}
