using System;
using System.Data;
using System.Linq;
using System.Data.Common;
using Microsoft.Data.SqlClient;
using System.Threading.Tasks;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;

namespace DORLELIO.Cliptest.Interface.DRARIVEX.DrarivexLogging
{
    /// <summary>
    /// Class for log to a database.
    /// </summary>
    public class DRARIVEXLogging : IDisposable
    {
        #region Properties & Members

        /// <summary>
        /// A DataTable to insert all logs at once in a destination table.
        /// </summary>
        private DataTable _dataTable;

        /// <summary>
        /// The database connection string.
        /// </summary>
        public string ConnectionString { get; private set; }

        /// <summary>
        /// The current log configuration.
        /// </summary>
        public DRARIVEXLoggingConfiguration Configuration { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Creates a logger that writes log messages to a destination database.
        /// </summary>
        /// <param name="connectionString">The database connection string.</param>
        /// <param name="selectedLoggingConfiguration">The selected logging configuration.</param>
        public DRARIVEXLogging(string connectionString, DRARIVEXLoggingConfiguration selectedLoggingConfiguration)
        {
            // Both null and empty surface as ArgumentOutOfRangeException.
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentOutOfRangeException("connectionString", "The connectionString is null or empty.");
            }

            // Check for corrupted connection strings.
            DbConnectionStringBuilder connectionStringBuilder = new DbConnectionStringBuilder();
            // Assigning to the builder parses the string and throws ArgumentException if it is
            // malformed, so a bad connection string fails here before it is stored. The builder is
            // not used afterwards.
            connectionStringBuilder.ConnectionString = connectionString;
            ConnectionString = connectionString;

            loadConfiguration(selectedLoggingConfiguration);
        }

        #endregion
 
        #region Public Methods

        /// <summary>
        /// Load the current selected DRARIVEXLogging configuration.
        /// </summary>
        /// <param name="selectedLoggingConfiguration">The selected logging configuration.</param>
        private void loadConfiguration(DRARIVEXLoggingConfiguration selectedLoggingConfiguration)
        {
            // The table is built only here. Its columns follow the configuration given to the
            // constructor, even if Configuration is assigned again later.
            Configuration = selectedLoggingConfiguration;

            // Build the DataTable columns for our logging data.
            _dataTable = new DataTable() { TableName = Configuration.DestinationTable };

            foreach (ColumnMapping fieldName in Configuration.Columns)
            {
                // Type.GetType needs a name it can resolve, such as "System.String"; other
                // assemblies need an assembly-qualified name. A duplicate DestinationColumn makes
                // Add throw.
                _dataTable.Columns.Add(new DataColumn(fieldName.DestinationColumn, Type.GetType(fieldName.DestinationType)));
            }
        }

        /// <summary>
        /// Create a DataRow for the log.
        /// </summary>
        /// <param name="logMessage">The log to create the DataRow with.</param>
        /// <returns>The created DataRow for the log.</returns>
        private DataRow createDataRow(LogMessage logMessage)
        {
            // The row stays detached from _dataTable, so the table never fills up and each write
            // sends only this one row.
            DataRow dataRow = _dataTable.NewRow();

            // Build all fields for our logging data.
            foreach (ColumnMapping fieldName in Configuration.Columns)
            {
                // A mapped column whose parameter has no case below keeps its default, DBNull. A
                // null value assigned below is also stored as DBNull.
                switch (fieldName.LoggingParameter)
                {
                    case DRARIVEXLoggingParameters.Timestamp:
                        dataRow[fieldName.DestinationColumn] = logMessage.Timestamp;
                        break;
                    case DRARIVEXLoggingParameters.ApplicationName:
                        // A MaxLength of zero or less means no cut.
                        if (fieldName.MaxLength > 0)
                        {
                            dataRow[fieldName.DestinationColumn] = truncateString(AppDomain.CurrentDomain.FriendlyName,
                                                                                  fieldName.MaxLength);
                        }
                        else
                        {
                            dataRow[fieldName.DestinationColumn] = AppDomain.CurrentDomain.FriendlyName;
                        }
                        break;
                    case DRARIVEXLoggingParameters.Exception:
                        if (fieldName.MaxLength > 0)
                        {
                            dataRow[fieldName.DestinationColumn] = truncateString(logMessage.Exception, fieldName.MaxLength);
                        }
                        else
                        {
                            dataRow[fieldName.DestinationColumn] = logMessage.Exception;
                        }
                        break;
                    case DRARIVEXLoggingParameters.Message:
                        if (fieldName.MaxLength > 0)
                        {
                            dataRow[fieldName.DestinationColumn] = truncateString(logMessage.Message, fieldName.MaxLength);
                        }
                        else
                        {
                            dataRow[fieldName.DestinationColumn] = logMessage.Message;
                        }
                        break;
                    case DRARIVEXLoggingParameters.Callsite:
                        if (fieldName.MaxLength > 0)
                        {
                            dataRow[fieldName.DestinationColumn] = truncateString(logMessage.Callsite, fieldName.MaxLength);
                        }
                        else
                        {
                            dataRow[fieldName.DestinationColumn] = logMessage.Callsite;
                        }
                        break;
                    case DRARIVEXLoggingParameters.CallsiteLineNumber:
                        dataRow[fieldName.DestinationColumn] = logMessage.CallsiteLineNumber;
                        break;
                    case DRARIVEXLoggingParameters.MachineName:
                        if (fieldName.MaxLength > 0)
                        {
                            dataRow[fieldName.DestinationColumn] = truncateString(logMessage.MachineName, fieldName.MaxLength);
                        }
                        else
                        {
                            dataRow[fieldName.DestinationColumn] = logMessage.MachineName;
                        }
                        break;
                }
            }

            return dataRow;
        }

        /// <summary>
        /// Truncate a string to the specified maximum length.
        /// </summary>
        /// <param name="value">The string to truncate.</param>
        /// <param name="maxLength">The maximum length of the returned string.</param>
        /// <returns>The truncated string.</returns>
        private string truncateString(string value, int maxLength)
        {
            if (value == null)
                return null;

            // This counts chars. For example, "abcdef" with 4 gives "abcd", and a shorter string
            // comes back whole.
            return new string(value.Take(maxLength).ToArray());
        }

        /// <summary>
        /// Adds the log message to the current destination database.
        /// </summary>
        /// <param name="logMessage">The log message to be written.</param>
        public async Task<bool> AddLogToDatabase(LogMessage logMessage)
        {
            // The row is built outside the try. A value the column type cannot take, or a call
            // after Dispose has cleared the table, throws to the caller instead of returning
            // false.
            DataRow row = createDataRow(logMessage);

            try
            {
                // Instantiate the connection
                using (SqlConnection conn = new SqlConnection(ConnectionString))
                {
                    // A new connection is opened and closed on every call.
                    await conn.OpenAsync();

                    // Create the bulk-copy class
                    using (var sbc = new SqlBulkCopy(conn))
                    {
                        // setup destination etc.
                        sbc.DestinationTableName = Configuration.DestinationTable;

                        // Set up the column mappings by name.
                        foreach (ColumnMapping fieldName in Configuration.Columns)
                        {
                            // Mapping by name lines the row's columns up with the destination
                            // columns regardless of order. Without mappings, SqlBulkCopy matches
                            // them by position.
                            sbc.ColumnMappings.Add(fieldName.DestinationColumn, fieldName.DestinationColumn);
                        }

                        // And insert the data.
                        await sbc.WriteToServerAsync(new DataRow[] { row });
                    }
                }
            }
            catch (Exception)
            {
                // Any failure to open, map or write is reported only as false, and the exception
                // is dropped.
                return false;
            }

            return true;
        }

        #endregion

        #region Disposer

        /// <summary>
        /// Internal flag to determine if dispose was already called or not.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Frees all resources used by this instance.
        /// </summary>
        /// <param name="disposing">True: will call dispose on every disposable member. False: calls only from destructor.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls do nothing, so the debug entry is logged once.
            if (_disposed)
                return;

            if (disposing)
            {
                if (_dataTable != null)
                {
                    _dataTable.Dispose();
                    // Cleared so a second dispose skips it.
                    _dataTable = null;
                }
                Logger.Log(LogLevels.Debug, string.Format("DRARIVEXLogging disposed."));
            }

            // Set on the finalizer path too, where managed members are left untouched.
            _disposed = true;
        }

        /// <summary>
        /// Dispose method to free all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
