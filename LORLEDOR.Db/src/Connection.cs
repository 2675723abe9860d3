/*
 * Builds and manages one provider connection for a named database entry: the constructor picks the
 * Oracle or SqlClient factory, reads the encrypted Connections.sxml file and assembles a
 * connection string from the matching Connection element. Callers then either call
 * CreateConnection and OpenConnection for plain work, or BeginTransaction, which does both and
 * starts a transaction that Commit or Rollback ends. dbTransaction is the shared state tying these
 * together: while it is set, CloseConnection and DisposeConnection leave the connection alone. The
 * factory also supplies commands, parameters and data adapters of the matching provider type.
 */
namespace LORLEDOR.Db
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Reflection;
    using LORLEDOR.Db.Collections;
    using LORLEDOR.Util;

    /// <summary>
    /// 
    /// </summary>
    public class Connection
    {

        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        public DbConnection dbConnection { get; private set; }

        /// <summary>
        /// 
        /// </summary>
        public DbTransaction dbTransaction { get; private set; }
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        public bool UsePooling { get; private set; }


        /// <summary>
        /// 
        /// </summary>
        private DataBaseType dbType;
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        public string XMLConnectionFilePath { get; set; } = "";
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        public string XMLConnectionNode { get; private set; } = "LORLEDOR";
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        public System.Collections.ArrayList XMLDbConnections { get; private set; } = new System.Collections.ArrayList();
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        public string ConnectionError { get; private set; } = "";

        /// <summary>
        /// 
        /// </summary>
        private string DataBase = "";
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        public string ConnectionDatabase { get; private set; } = "";
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        public string ConnectionProvider { get; private set; } = "";
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        public string ConnectionUsername { get; private set; } = "";
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        public string ConnectionPassword { get; private set; } = "";
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        public string ConnectionServer { get; private set; } = "";
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        private string ConnectionString { get; set; } = "";
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        private System.Data.Common.DbProviderFactory df;
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        private string XMLDbConnectionFile { get; set; } = "Connections.sxml";

        /// <summary>
        /// On .NET the providers are not listed in machine.config: they are registered here.
        /// </summary>
        static Connection()
        {
            // Registration lets GetFactory in the constructor resolve these invariant names; a
            // static constructor runs once, before the first Connection is created.
            DbProviderFactories.RegisterFactory("Oracle.ManagedDataAccess.Client", Oracle.ManagedDataAccess.Client.OracleClientFactory.Instance);
            DbProviderFactories.RegisterFactory("System.Data.SqlClient", System.Data.SqlClient.SqlClientFactory.Instance);
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="dbType"></param>
        /// <param name="DataBase"></param>
        /// <param name="UsePooling"></param>
        public Connection(DataBaseType dbType, string DataBase, bool UsePooling)
        {
            this.dbType = dbType;
            this.DataBase = DataBase;
            this.UsePooling = UsePooling;

            // df is assigned only for these two values, and every later factory call goes through
            // it.
            switch (dbType)
            {
                case DataBaseType.Oracle:
                    df = DbProviderFactories.GetFactory("Oracle.ManagedDataAccess.Client");
                    break;
                case DataBaseType.SQL:
                    df = DbProviderFactories.GetFactory("System.Data.SqlClient");
                    break;
            }
            // The connection file is read and decrypted during construction, so each new
            // Connection, and therefore each Command call, reads it again.
            SetConnectionString();
        }
        /// <summary>
        /// 
        /// </summary>
        private void PopulateFromXML()
        {
            try
            {
                XMLDbConnections.Clear();
                // XMLConnectionFilePath is read here, and this method runs only from the
                // constructor, so a value set on the property afterwards does not affect this
                // instance's connection string.
                string sFile = (XMLConnectionFilePath != "" ? XMLConnectionFilePath : System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location)) + System.IO.Path.DirectorySeparatorChar + XMLDbConnectionFile;

                System.Xml.XmlDocument xmlDoc = XMLCrypt.Decrypt(new System.IO.FileStream(sFile, System.IO.FileMode.Open, System.IO.FileAccess.Read), "XMLCRYPT_KEY_PLACEHOLDER");

                // Names are added up to and including the entry matching DataBase, after which the
                // loop stops; with no match every name is listed and all connection fields stay
                // empty.
                foreach (System.Xml.XmlNode xmlNode in xmlDoc.GetElementsByTagName("Connection"))
                {
                    XMLDbConnections.Add(xmlNode.Attributes["Name"].Value);
                    if (xmlNode.Attributes["Name"].Value == DataBase)
                    {
                        // Only the Database, Provider, Username, Password and Server children are
                        // read; other child elements are ignored, and a missing child leaves its
                        // field empty.
                        foreach (System.Xml.XmlNode node in xmlNode.ChildNodes)
                            switch (node.Name)
                            {
                                case "Database":
                                    ConnectionDatabase = node.InnerText;
                                    break;
                                case "Provider":
                                    ConnectionProvider = node.InnerText;
                                    break;
                                case "Username":
                                    ConnectionUsername = node.InnerText;
                                    break;
                                case "Password":
                                    ConnectionPassword = node.InnerText;
                                    break;
                                case "Server":
                                    ConnectionServer = node.InnerText;
                                    break;
                            }
                        break;
                    }
                }
            }
            catch (Exception exc) { throw new Exception("Error Reading XML file." + exc.Message); }
        }
        /// <summary>
        /// 
        /// </summary>
        private void SetConnectionString()
        {
            // The XML entry must be loaded first, since the string is built from the fields it
            // fills.
            PopulateFromXML();


            switch (dbType)
            {
                case DataBaseType.Oracle:
                    // For Oracle the Database element serves as the Data Source and Server is not
                    // used; pooling follows UsePooling, while pool sizes, timeout and lifetime are
                    // fixed.
                    ConnectionString = "Data Source=" + ConnectionDatabase +
                       (UsePooling ? ";Pooling=true" : ";Pooling=false") +
                       ";User ID= " + ConnectionUsername +
                       ";Password=" + ConnectionPassword +
                       ";Min Pool Size=1" +
                       ";Max Pool Size=10" +
                       ";Connection Timeout=120" +
                       ";Connection Lifetime=60" +
                       ";Enlist=false" +
                       ";Incr Pool Size=1" +
                       "; Decr Pool Size=10";
                    break;
                case DataBaseType.SQL:
                    // Server and Database are quoted so that values containing spaces or
                    // semicolons stay one connection-string token.
                    ConnectionString = "Data Source=\"" + ConnectionServer + "\";Initial Catalog=\"" + ConnectionDatabase +
                        "\";User ID=" + ConnectionUsername +
                        ";Password=" + ConnectionPassword + ";";
                    break;

            }

        }
        /// <summary>
        /// 
        /// </summary>
        internal void OpenConnection()
        {
            // Opening only from Closed lets callers call this on an already open connection
            // without an error.
            if (dbConnection.State == ConnectionState.Closed)
                dbConnection.Open();
        }
        /// <summary>
        /// 
        /// </summary>
        internal void CloseConnection()
        {
            // While a transaction is pending the connection stays open, since closing it would end
            // the transaction.
            if (dbTransaction == null)
                if (dbConnection.State != ConnectionState.Closed)
                    dbConnection.Close();
        }
        /// <summary>
        /// 
        /// </summary>
        internal void CreateConnection()
        {
            // Replaces any previous dbConnection with a new, unopened one carrying the built
            // connection string.
            dbConnection = df.CreateConnection();
            dbConnection.ConnectionString = ConnectionString;
        }

        /// <summary>
        /// 
        /// </summary>
        internal void DisposeConnection()
        {
            // A pending transaction blocks disposal, so Commit and Rollback clear dbTransaction
            // first and then call this.
            if (dbConnection != null & dbTransaction == null)
                dbConnection.Dispose();
        }

        /// <summary>
        /// 
        /// </summary>
        public void BeginTransaction()
        {
            // Creates a new connection on each call, so the transaction always runs on a freshly
            // opened connection.
            CreateConnection();
            OpenConnection();
            dbTransaction = dbConnection.BeginTransaction();
        }
        /// <summary>
        /// 
        /// </summary>
        public void Commit()
        {
            // The order matters: dbTransaction must be null before DisposeConnection, or the
            // connection would not be disposed.
            dbTransaction.Commit();
            dbTransaction.Dispose();
            dbTransaction = null;
            DisposeConnection();
        }

        /// <summary>
        /// 
        /// </summary>
        public void Rollback()
        {
            // Same order as Commit, for the same reason.
            dbTransaction.Rollback();
            dbTransaction.Dispose();
            dbTransaction = null;
            DisposeConnection();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public bool DBActive()
        {
            try
            {
                // Uses a separate connection, so dbConnection and any pending transaction are
                // untouched; an open failure is caught and reported through ConnectionError and a
                // false result instead of being thrown.
                using (DbConnection testConnection = df.CreateConnection())
                {
                    testConnection.ConnectionString = ConnectionString;
                    testConnection.Open();
                    testConnection.Close();
                }
                return true;
            }
            catch (Exception exc)
            {
                ConnectionError = exc.Message + (exc.InnerException != null ? "\r\n " + exc.InnerException.Message : string.Empty);
                return false;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public DbCommand dbCreateCommand()
        {
            // Factory objects are the concrete provider types, such as OracleCommand for Oracle,
            // which lets Command cast to OracleCommand to set BindByName.
            return df.CreateCommand();
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public DbParameter dbCreateParameter()
        {
            return df.CreateParameter();
        }
        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public DbDataAdapter dbCreateDataAdapter()
        {
            return df.CreateDataAdapter();
        }
    }
}
