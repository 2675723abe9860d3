/*
 * Holds the settings for one SQL Server connection and turns them into a connection string on
 * demand. Server, database and login values are stored as plain settings. ConnectionString
 * rebuilds the string from them on every read through SqlConnectionStringBuilder, so it reflects
 * the current property values.
 */
using DORLELIO.Library.Settings;
using System;
using System.Data.SqlClient;

namespace DORLELIO.Cliptest.Interface.Nortavel
{
    [Serializable]
    public class InterfaceConnection : SettingsBase
    {
        [Setting]
        public Guid Id { get; set; }

        [Setting("Database Connection")]
        public string Name { get; set; }

        [Setting("localhost")]
        public string Server { get; set; }
        
        [Setting("APIMS")]
        public string Database { get; set; }
        
        [Setting("user")]
        public string Username { get; set; }
        
        [Setting("password", isPassword: true)]
        public string Password { get; set; }

        [Setting(false)]
        public bool UseIntegratedSecurity { get; set; }

        /// <summary>
        /// Has no setter and no Setting attribute; it is derived on each read, so a change to
        /// Server or Password shows up the next time it is read.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder()
                {
                    DataSource = Server,
                    InitialCatalog = Database,
                    IntegratedSecurity = UseIntegratedSecurity,
                };

                // With integrated security the Windows account is used, so the user name and
                // password are left out. For example, Server localhost, Database APIMS and
                // UseIntegratedSecurity true give only data source, initial catalog and integrated
                // security.
                if (!UseIntegratedSecurity)
                {
                    builder.UserID = Username;
                    builder.Password = Password;

                }

                return builder.ToString();
            }
        }

        public InterfaceConnection() : base() { }
        /// <summary>
        /// Runs the parameterless constructor first, then sets every stored setting from the
        /// arguments.
        /// </summary>
        public InterfaceConnection(Guid id, string name, string server, string database, string username, string password, bool useIntegratedSecurity) : this()
        {
            Id = id;
            Name = name;
            Server = server;
            Database = database;
            Username = username;
            Password = password;
            UseIntegratedSecurity = useIntegratedSecurity;
        }
    }
}
