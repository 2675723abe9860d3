/*
 * Bundles a settings operation's outcome: the current settings, any exception and a result code,
 * plus defaults for the same settings type.
 */
using System;
using DORLELIO.Library.Settings.Enums;

namespace DORLELIO.Library.Settings
{
    public class SettingsResult<TSettings> where TSettings : SettingsBase
    {
        public SettingsResult(TSettings currentSettings) 
            : this(currentSettings, null, ResultCode.Success)
        {
        }

        /// <summary>
        /// Failure form: CurrentSettings is null, since TSettings is a class, and Result is Error.
        /// </summary>
        public SettingsResult(Exception exception)
            : this(default(TSettings), exception, ResultCode.Error)
        {
        }

        public SettingsResult(TSettings currentSettings, Exception exception, ResultCode result)
        {
            this.Result = result;
            this.CurrentSettings = currentSettings;
            this.Exception = exception;

            // Defaults are fetched on every construction, including the error path; the out value
            // is discarded.
            this.DefaultSettings = SettingsBase.GetDefaults<TSettings>(out _);
        }

        public TSettings CurrentSettings { get; private set; }

        public TSettings DefaultSettings { get; private set; }

        public Exception Exception { get; private set; }

        public ResultCode Result { get; private set; }
    }
}
