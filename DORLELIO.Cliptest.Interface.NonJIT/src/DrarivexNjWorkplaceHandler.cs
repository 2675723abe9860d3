/*
 * Connects one workplace to the SQL-backed Non-JIT interface. The constructor passes the client id
 * and client settings to the base handler, then stores the interface settings. Each DoUpdate hands
 * those stored settings, with their connection string and this handler, to
 * LEPSNJAccess.UpdateProcessStatus, so the settings must be in place before the first update.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Interface.NonJIT
{
    /// <summary>
    /// WorkplaceHandler for DRARIVEX Non-JIT interface.
    /// </summary>
    public class DrarivexNjWorkplaceHandler : WorkplaceHandler
    {
        #region Public Properties

        /// <summary>
        /// Scan code read from sql server. 
        /// </summary>
        public string ScanCode { get; set; }

        #endregion

        #region Private Fields

        /// <summary>
        /// Settings for the DRARIVEX Non-JIT interface.
        /// </summary>
        private Settings _settings;

        #endregion

        #region Constructor

        /// <summary>
        /// The base constructor runs first with the client values. The interface settings are
        /// applied after it, through the same override that is used for later changes.
        /// </summary>
        public DrarivexNjWorkplaceHandler(string clientId, ClientSettings clientSettings, Settings interfaceSettings) : base(clientId, clientSettings)
        {
            this.ApplyInterfaceSettings(interfaceSettings);
        }

        #endregion
        
        #region Protected Methods

        /// <inheritdoc />
        protected override bool DoUpdate(ProductionServerUpdate update, out string error, out bool disconnected)
        {
            // Returns whatever UpdateProcessStatus returns; error and disconnected come straight
            // from that call. _settings is read here without a null check.
            return LEPSNJAccess.UpdateProcessStatus(_settings.ConnectionString, this, update, this._settings, out error, out disconnected);
        }

        #endregion

        #region Overrides
        
        /// <inheritdoc />
        public override void ApplyInterfaceSettings(SettingsBase settings)
        {
            // A settings object of any other type, or null, is ignored, and the previously stored
            // settings stay in place.
            if (settings is not Settings drarivexNjSettings)
                return;

            this._settings = drarivexNjSettings;
        }

        #endregion
    }
}
