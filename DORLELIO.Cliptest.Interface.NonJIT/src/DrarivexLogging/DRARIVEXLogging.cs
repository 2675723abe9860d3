/*
 * Writes single log messages to a SQL Server table whose shape comes from a
 * DRARIVEXLoggingConfiguration. The constructor stores the connection string and builds an
 * in-memory DataTable with one column per configured mapping. createDataRow fills one row of that
 * table from a LogMessage, and AddLogToDatabase sends that row with SqlBulkCopy over a fresh
 * connection. The DataTable columns, the row values and the bulk-copy mappings all come from the
 * same Columns list.
 */
using Microsoft.Data.SqlClient;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using System.Data;
using System.Data.Common;

namespace DORLELIO.Cliptest.Interface.NonJIT.DrarivexLogging
{
    public class DRARIVEXLogging : IDisposable
    {
        /// <summary>
        /// Used only as a schema template: rows are created from it but never added to it, and it
        /// lives until Dispose.
        /// </summary>
        private DataTable _dataTable;
        private bool _disposed;

        public string ConnectionString { get; private set; }

        public DRARIVEXLoggingConfiguration Configuration { get; set; }

        public DRARIVEXLogging(string connectionString, DRARIVEXLoggingConfiguration selectedLoggingConfiguration)
        {
            if (string.IsNullOrEmpty(connectionString))
            {
                // An empty string is rejected the same way as null.
                throw new ArgumentOutOfRangeException(nameof(connectionString), "The connectionString is null or empty.");
            }

            // Assigning to the builder parses the string, so a malformed connection string throws
            // here, before any property is set.
            var conBuilder = new DbConnectionStringBuilder();
            conBuilder.ConnectionString = connectionString;
            this.ConnectionString = connectionString;
            // The configuration must be non-null, because loadConfiguration reads its
            // DestinationTable and Columns immediately.
            loadConfiguration(selectedLoggingConfiguration);
        }

        private void loadConfiguration(DRARIVEXLoggingConfiguration selectedLoggingConfiguration)
        {
            this.Configuration = selectedLoggingConfiguration;
            _dataTable = new DataTable() { TableName = this.Configuration.DestinationTable };
            foreach (var c in this.Configuration.Columns)
            {
                // DestinationType is resolved by name with Type.GetType, so it must be a
                // resolvable type name such as System.String; DestinationColumn names must be
                // unique, or Add throws a DuplicateNameException.
                _dataTable.Columns.Add(new DataColumn(c.DestinationColumn, Type.GetType(c.DestinationType)));
            }
        }

        private DataRow createDataRow(LogMessage logMessage)
        {
            var r = _dataTable.NewRow();

            // Each mapping fills the column named by DestinationColumn; a LoggingParameter with no
            // case below leaves that column at its default DBNull value.
            foreach (var cm in this.Configuration.Columns)
            {
                switch (cm.LoggingParameter)
                {
                    case DRARIVEXLoggingParameters.Timestamp:
                        r[cm.DestinationColumn] = logMessage.Timestamp;
                        break;
                    case DRARIVEXLoggingParameters.ApplicationName:
                        // A MaxLength of zero or less means no limit; a positive one cuts the
                        // string value, and the string cases below apply the same rule.
                        if (cm.MaxLength > 0)
                        {
                            r[cm.DestinationColumn] = truncateString(AppDomain.CurrentDomain.FriendlyName, cm.MaxLength);
                        }
                        else
                        {
                            r[cm.DestinationColumn] = AppDomain.CurrentDomain.FriendlyName;
                        }
                        break;
                    case DRARIVEXLoggingParameters.Callsite:
                        if (cm.MaxLength > 0)
                        {
                            r[cm.DestinationColumn] = truncateString(logMessage.Callsite, cm.MaxLength);

                        }
                        else
                        {
                            r[cm.DestinationColumn] = logMessage.Callsite;
                        }
                        break;
                    case DRARIVEXLoggingParameters.CallsiteLineNumber:
                        r[cm.DestinationColumn] = logMessage.CallsiteLineNumber;
                        break;
                    case DRARIVEXLoggingParameters.Message:
                        if (cm.MaxLength > 0)
                        {
                            r[cm.DestinationColumn] = truncateString(logMessage.Message, cm.MaxLength);
                        }
                        else
                        {
                            r[cm.DestinationColumn] = logMessage.Message;
                        }
                        break;
                    case DRARIVEXLoggingParameters.Exception:
                        if (cm.MaxLength > 0)
                        {
                            r[cm.DestinationColumn] = truncateString(logMessage.Exception, cm.MaxLength);
                        }
                        else
                        {
                            r[cm.DestinationColumn] = logMessage.Exception;
                        }
                        break;
                    case DRARIVEXLoggingParameters.MachineName:
                        if (cm.MaxLength > 0)
                        {
                            r[cm.DestinationColumn] = truncateString(logMessage.MachineName, cm.MaxLength);
                        }
                        else
                        {
                            r[cm.DestinationColumn] = logMessage.MachineName;
                        }
                        break;
                }
            }

            return r;
        }

        private string? truncateString(string? value, int maxLength)
        {
            // Keeps the first maxLength characters: "ServiceHost" with 7 gives "Service", a
            // shorter string comes back whole, and null stays null.
            return value == null ? null : new string(value.Take(maxLength).ToArray());
        }

        public async Task<bool> AddLogToDatabase(LogMessage logMessage)
        {
            // The row is built before the try, so a failure while filling it reaches the caller
            // instead of returning false.
            var row = createDataRow(logMessage);
            try
            {
                // A new connection is opened and closed for every message.
                using (var connection = new SqlConnection(ConnectionString))
                {
                    await connection.OpenAsync();
                    using (var bulkCopy = new SqlBulkCopy(connection))
                    {
                        bulkCopy.DestinationTableName = Configuration.DestinationTable;
                        foreach (var c in Configuration.Columns)
                        {
                            // Each configured column maps to a destination column of the same
                            // name, so the server table must use the DataTable's column names.
                            bulkCopy.ColumnMappings.Add(c.DestinationColumn, c.DestinationColumn);
                        }

                        // Sends only this one row; it is never added to _dataTable, so the table
                        // stays empty between calls.
                        await bulkCopy.WriteToServerAsync(new DataRow[] { row });
                    }
                }
            }
            catch (Exception)
            {
                // Any failure while connecting or writing is reported only as false; the exception
                // is not logged here.
                return false;
            }

            return true;
        }

        protected virtual void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls do nothing.
            if (!_disposed)
            {
                if (disposing)
                {
                    // Displose memory allocated to managed objects.
                    if (_dataTable != null)
                    {
                        _dataTable.Dispose();
                        _dataTable = null;
                    }

                    // This trace message is written only on the explicit Dispose path, not when
                    // disposing is false.
                    Logger.Log(LogLevels.Trace, $"{nameof(DRARIVEXLogging)} disposed.");
                }

                _disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
