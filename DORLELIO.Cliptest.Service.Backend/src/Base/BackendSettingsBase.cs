using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Library.Settings;
using System;

namespace DORLELIO.Cliptest.Service.Backend.Base
{
    /// <summary>
    /// Serializable so settings objects can be copied or persisted; derived backends add their own
    /// settings on top of these file-loaded values.
    /// </summary>
    [Serializable]
    public abstract class BackendSettingsBase : SettingsBase
    {
        #region Set from file          

        /// <summary>
        /// the configuration file path
        /// </summary>
        [Setting]
        public string Path { get; set; } = null;

        /// <summary>
        /// the clip file backend write cycle<br/>
        /// this is not a TimeSpan because no one can be sure what is write in config file...
        /// </summary>
        [Setting(300)]
        public WriteCycle WriteCycle { get; set; }

        /// <summary>
        /// When true, a backend must reject a second clip with an already known id; default false
        /// allows duplicates.
        /// </summary>
        [Setting(false)]
        public bool EnforceUniqueClipIds { get; set; } = false;

        #endregion Set from file

        public BackendSettingsBase() : base() { }
    }
}
