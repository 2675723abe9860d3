using System;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Interface.SOLVIVIA
{
    [Serializable]
    public class Settings : SettingsBase
    {
        /// <summary>
        /// Folder of the module list files that a scan names.
        /// </summary>
        [Setting("C:/Temp")]
        public string PathToModulelist { get; set; }

        public static Settings GetDefaults() => GetDefaults<Settings>(out _);
    }
}
