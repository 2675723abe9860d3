/*
 * Settings for the backend service: they add an encrypted database connection string to the shared
 * backend settings base, and GetDefaults returns an instance with that default already filled in.
 */
using Microsoft.EntityFrameworkCore;
using DORLELIO.Cliptest.Base;
using DORLELIO.Library.Settings;
using DORLELIO.Cliptest.Base.DataTypes;
using System;

namespace DORLELIO.Cliptest.Service.Backend
{
    [Serializable]
    public class Settings : DORLELIO.Cliptest.Service.Backend.Base.BackendSettingsBase
    {
        [Setting(
            defaultValue: "data source=server\\instance;initial catalog=database;user id=user;password=password",
            isEncrypted: true)]
        public string ConnectionString { get; set; }

        public Settings()
            : base()
        {
        }

        /// <summary>
        /// Declared with new, so it hides the base GetDefaults and runs only when called through
        /// Settings; it repeats the attribute's default string.
        /// </summary>
        public static new Settings GetDefaults()
        {
            return new Settings()
            {
                ConnectionString = "data source=server\\instance;initial catalog=database;user id=user;password=password"
            };
        }
    }
}
