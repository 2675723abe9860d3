/*
 * Static helpers that build SQL Server connection strings and run ad hoc selections or stored
 * procedures, each call using its own short-lived connection. Public methods go through
 * CreateConnection, which opens the connection on request, and CreateCommand, which applies the
 * timeout. A using declaration disposes each connection when the method exits.
 */
using Microsoft.Data.SqlClient;
using System;
using System.Data;

namespace DORLELIO.UA;

public abstract class SqlManager
{
    #region Public-Methods

    /// <summary>
    /// Tags the connection with AppInfo's name and version, so sessions on the server show which
    /// program and version connected.
    /// </summary>
    public static string CreateConnectionString(string dataSource, string catalog, string userId, string password, bool integratedSecurity)
    {
        var builder = new SqlConnectionStringBuilder()
        {
            DataSource = dataSource,
            InitialCatalog = catalog,
            UserID = userId,
            Password = password,
            IntegratedSecurity = integratedSecurity,
            ApplicationName = AppInfo.ApplicationIdentification
        };

        return builder.ConnectionString;
    }

    public static bool TestConnection(string connectionString, out string errorMessage)
    {
        try
        {
            // Left closed: SqlDataAdapter.Fill opens the connection for the query and closes it
            // again.
            using var sqlConnection = CreateConnection(connectionString);
            // TOP 0 returns no rows, so this only proves that login, database access and reading
            // the catalog view all work.
            var sqlAdapter = new SqlDataAdapter("SELECT TOP 0 * FROM [sys].[objects]", sqlConnection);
            var dataTable = new DataTable();
            sqlAdapter.Fill(dataTable);
            errorMessage = null;
            return true;
        }
        catch (Exception exc)
        {
            // Any failure becomes false plus the exception message instead of propagating.
            errorMessage = exc.Message;
            return false;
        }
    }

    public static void ExecuteProcedure(string connectionString, string procedureName, SqlParameter[] parameters, int commandTimeout)
    {
        // Opened up front, so an open failure reaches the caller as an exception.
        using var sqlConnection = CreateConnection(connectionString, true);
        var sqlCommand = CreateCommand(procedureName, sqlConnection, commandTimeout);
        sqlCommand.CommandType = CommandType.StoredProcedure;
        // A parameter already held by another command's collection makes AddRange throw.
        sqlCommand.Parameters.AddRange(parameters);

        sqlCommand.ExecuteNonQuery();

        sqlCommand.Dispose();
        sqlConnection.Close();
    }

    public static DataTable ExecuteSelection(string connectionString, string selectCommand, int commandTimeout)
    {
        using var sqlConnection = CreateConnection(connectionString, true);
        var sqlCommand = CreateCommand(selectCommand, sqlConnection, commandTimeout);
        var sqlAdapter = new SqlDataAdapter(sqlCommand);
        var dataTable = new DataTable();
        // Fill leaves an already-open connection open; the using declaration still disposes it.
        sqlAdapter.Fill(dataTable);
        sqlCommand.Dispose();
        sqlConnection.Close();
        return dataTable;
    }
    #endregion

    #region Private-Methods
    /// <summary>
    /// On an open failure the connection is disposed and the original SQL error is rethrown
    /// to the caller.
    /// </summary>
    private static SqlConnection CreateConnection(string connectionString, bool open = false)
    {
        var connection = new SqlConnection(connectionString);
        try
        {
            if (open)
            {
                connection.Open();
            }
        }
        catch (Exception) 
        {
            connection.Dispose();
            throw;
        }
        return connection; 
    }

    private static SqlCommand CreateCommand(string commandText, SqlConnection sqlConnection, int commandTimeout)
    {
        // The timeout is in seconds; 0 waits without limit.
        return new SqlCommand(commandText, sqlConnection)
        {
            CommandTimeout = commandTimeout
        };
    }
    #endregion
}
