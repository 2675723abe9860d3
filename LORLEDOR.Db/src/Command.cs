/*
 * Runs SQL text and stored procedures against an Oracle or SQL Server database, opening a fresh
 * Connection for each call and disposing it in a finally block. The database name, pooling flag
 * and provider type come either from the entry assembly's appSettings or from constructor
 * arguments, and each call hands them to Connection, which resolves the actual connection string.
 * The ExecuteNQ, Execute, ExecuteTable and ExecuteScalar overloads funnel into the
 * StringCollection ExecuteNQ and the two ref overloads that do the work. SetParameters copies
 * SPParameter entries into provider parameters before execution, and GetParameters copies output
 * values back afterwards. UpdateRow, InsertRow and DeleteRow build statement text by concatenation
 * and pass it to ExecuteNQ.
 */
namespace LORLEDOR.Db
{
    using System;
    using System.Collections;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Text;
    using System.Xml;
    using LORLEDOR.Util;

    using LORLEDOR.Db.Collections;
    using Oracle.ManagedDataAccess.Client;


    /// <summary>
    /// 
    /// </summary>
    public class Command
    {
        /// <summary>
        /// 
        /// </summary>
        private DataBaseType dbType;
        /// <summary>
        /// 
        /// </summary>
        private bool UsePooling;
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        public ArrayList XMLDbConnections
        {
            // Each read opens Connections.sxml next to the executing assembly, decrypts it with
            // XMLCrypt and returns the Name attribute of every Connection element; nothing is
            // cached, so the file is read again on each access.
            get
            {
                ArrayList returnValue = new ArrayList();
                try
                {
                    string sSettings = "Connections.sxml";
                    string sFile = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + System.IO.Path.DirectorySeparatorChar + sSettings;

                    XmlDocument xmlDoc = XMLCrypt.Decrypt(new System.IO.FileStream(sFile, System.IO.FileMode.Open, System.IO.FileAccess.Read), "XMLCRYPT_KEY_PLACEHOLDER");

                    // A Connection element without a Name attribute makes Attributes["Name"] null,
                    // and the resulting exception is rethrown by the catch below as an Exception
                    // whose message starts with "Error Reading XML file.".
                    foreach (XmlNode xmlNode in xmlDoc.GetElementsByTagName("Connection"))
                        returnValue.Add(xmlNode.Attributes["Name"].Value);

                    return returnValue;
                }
                catch (Exception exc) { throw new Exception("Error Reading XML file." + exc.Message); }
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <value></value>
        public string DataBase { get; private set; } = "";


        /// <summary>
        /// 
        /// </summary>
        public Command()
        {

            // Reads the configuration of the entry assembly, that is the host application's config
            // file, not this library's.
            System.Configuration.Configuration configMain = System.Configuration.ConfigurationManager.OpenExeConfiguration(System.Reflection.Assembly.GetEntryAssembly().Location);

            if (configMain.AppSettings.Settings["DATABASE"] != null)
                DataBase = configMain.AppSettings.Settings["DATABASE"].Value;

            // DATABASE is mandatory: a missing key and an empty value both leave DataBase as ""
            // and end construction with an exception.
            if (DataBase == "")
                throw new Exception("You have to set the database in App.config: <appSettings><add key = \"DATABASE\" value = \"#DATABASENAME#\" /></appSettings>");

            // TryParse accepts only true/false text in any case; anything else leaves UsePooling
            // false.
            if (configMain.AppSettings.Settings["POOLING"] != null)
                bool.TryParse(configMain.AppSettings.Settings["POOLING"].Value, out UsePooling);

            // DBTYPE is optional, and when the key is absent dbType keeps its default enum value;
            // when present it is compared through ToUpper, so "oracle" and "Sql" are accepted,
            // while any other text throws.
            if (configMain.AppSettings.Settings["DBTYPE"] != null)
            {
                if (configMain.AppSettings.Settings["DBTYPE"].Value.ToUpper() == "ORACLE")
                    dbType = DataBaseType.Oracle;
                else if (configMain.AppSettings.Settings["DBTYPE"].Value.ToUpper() == "SQL")
                    dbType = DataBaseType.SQL;
                else
                    throw new Exception("Invalid Database Type. Available values (ORACLE,SQL)");

            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="DataBase"></param>
        /// <param name="dbType"></param>
        /// <param name="UsePooling"></param>
        public Command(string DataBase, DataBaseType dbType, bool UsePooling)
        {
            // An empty name is rejected here, but whether the name exists in the connection file
            // is not checked until Connection reads it.
            this.DataBase = DataBase;

            if (this.DataBase == "")
                throw new Exception("Invalid Database Name");

            this.UsePooling = UsePooling;
            this.dbType = dbType;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sQuery"></param>
        public void ExecuteNQ(string sQuery)
        {
            // A null argument binds to the non-ref overload, which forwards to the ref overload;
            // with no parameters that overload runs sQuery as plain text.
            ExecuteNQ(sQuery, null);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="SPP"></param>
        public void ExecuteNQ(string sQuery, SPParameters SPP)
        {


            // Forwards by ref so callers need no ref variable; output values are still written
            // onto the SPParameter objects held in SPP, which are the caller's own instances.
            ExecuteNQ(sQuery, ref SPP);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sQuery"></param>
        public void ExecuteNQ(StringCollection sQuery)
        {
            // Runs each statement of the collection inside one transaction on one connection:
            // either all of them commit or, on the first failure, the transaction is rolled back
            // and the exception rethrown.
            Connection Conn = null;
            try
            {
                Conn = new Connection(dbType, DataBase, UsePooling);
                // BeginTransaction itself creates and opens the connection, so no separate
                // CreateConnection or OpenConnection call is made here.
                Conn.BeginTransaction();

                foreach (string str in sQuery)
                {
                    DbCommand Tcmd = Conn.dbCreateCommand();
                    Tcmd.Connection = Conn.dbConnection;
                    Tcmd.CommandText = str;
                    // Each command is enlisted in the transaction explicitly; SqlClient rejects a
                    // command on a connection with a pending transaction when its Transaction is
                    // not set.
                    Tcmd.Transaction = Conn.dbTransaction;
                    Tcmd.CommandType = CommandType.Text;
                    Tcmd.ExecuteNonQuery();
                    Tcmd.Dispose();
                }
                // Commit also clears dbTransaction and disposes the connection, so the finally
                // block finds no transaction pending.
                Conn.Commit();
            }
            catch (Exception exc)
            {
                // The failure may have happened before the transaction existed, while creating or
                // opening the connection, so rollback is attempted only when one is pending.
                if (Conn != null && Conn.dbTransaction != null)
                    Conn.Rollback();

                throw exc;
            }
            finally
            {
                // DisposeConnection skips disposal while a transaction is still set; after Commit
                // or Rollback it is null again.
                if (Conn != null)
                    Conn.DisposeConnection();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="SPP"></param>
        public void ExecuteNQ(string sQuery, ref SPParameters SPP)
        {
            // Opens its own connection, runs sQuery once and disposes the connection in finally.
            // With SPP the text is treated as a stored procedure name and parameters flow in and
            // out; without it the text runs as a plain statement.
            Connection Conn = null;

            try
            {
                Conn = new Connection(dbType, DataBase, UsePooling);
                Conn.CreateConnection();
                Conn.OpenConnection();

                DbCommand Tcmd = Conn.dbCreateCommand();

                Tcmd.Connection = Conn.dbConnection;
                Tcmd.CommandText = sQuery;

                // A freshly constructed Connection has no transaction started, so this assigns
                // null and the command runs outside any transaction.
                Tcmd.Transaction = Conn.dbTransaction;

                if (SPP != null)
                {
                    switch (dbType)
                    {
                        // ODP.NET binds parameters by position by default; BindByName makes the
                        // names set in SetParameters decide the binding, so the order of SPP need
                        // not match the procedure signature.
                        case DataBaseType.Oracle:
                            ((OracleCommand)Tcmd).BindByName = true;
                            break;
                    }
                    Tcmd.CommandType = CommandType.StoredProcedure;
                    // Parameters are added before execution and read back after it, because
                    // GetParameters needs the executed command's collection to see output values.
                    SetParameters(SPP, Tcmd.Parameters);

                    Tcmd.ExecuteNonQuery();
                    GetParameters(SPP, Tcmd.Parameters);
                }
                else
                {
                    Tcmd.CommandType = CommandType.Text;
                    Tcmd.ExecuteNonQuery();
                }

                Tcmd.Dispose();
            }
            catch (Exception exc)
            {
                // Failures are wrapped in an ApplicationException whose message contains the query
                // text; the original exception stays available as InnerException.
                throw new ApplicationException("Problem Executing Query: " + sQuery + " with message: " + exc.Message, exc);
            }
            finally
            {
                if (Conn != null)
                    Conn.DisposeConnection();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="sTableName"></param>
        /// <returns></returns>
        public DataSet Execute(string sQuery, string sTableName)
        {
            return Execute(sQuery, sTableName, null);
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="sTableName"></param>
        /// <param name="SPP"></param>
        /// <returns></returns>
        public DataSet Execute(string sQuery, string sTableName, SPParameters SPP)
        {
            return Execute(sQuery, sTableName, ref SPP);
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="sTableName"></param>
        /// <param name="SPP"></param>
        /// <returns></returns>
        public DataSet Execute(string sQuery, string sTableName, ref SPParameters SPP)
        {
            // Same connection handling as the ref ExecuteNQ overload, but fills a new DataSet
            // through the provider's data adapter instead of running a non-query.
            Connection Conn = null;
            try
            {
                Conn = new Connection(dbType, DataBase, UsePooling);
                Conn.CreateConnection();
                Conn.OpenConnection();



                DataSet Ds = new DataSet();
                DbCommand Tcmd = Conn.dbCreateCommand();
                Tcmd.Connection = Conn.dbConnection;
                Tcmd.Transaction = Conn.dbTransaction;
                Tcmd.CommandText = sQuery;
                DbDataAdapter adp = Conn.dbCreateDataAdapter();

                if (SPP != null)
                {
                    switch (dbType)
                    {
                        case DataBaseType.Oracle:
                            ((OracleCommand)Tcmd).BindByName = true;
                            break;
                    }
                    Tcmd.CommandType = CommandType.StoredProcedure;
                    SetParameters(SPP, Tcmd.Parameters);
                    adp.SelectCommand = Tcmd;
                    // Fill with a table name stores the first result set under sTableName; further
                    // result sets get that name with a numeric suffix, such as sTableName1.
                    adp.Fill(Ds, sTableName);
                    // Output parameters are read only after Fill has consumed and closed the
                    // results, which is when the provider makes output values available.
                    GetParameters(SPP, Tcmd.Parameters);
                }
                else
                {
                    Tcmd.CommandType = CommandType.Text;
                    adp.SelectCommand = Tcmd;
                    adp.Fill(Ds, sTableName);
                }

                adp.Dispose();
                Tcmd.Dispose();

                return Ds;
            }
            catch (Exception exc)
            {
                // The wrapped message carries the query, the inner message and its stack trace,
                // and the original exception is also kept as InnerException.
                throw new ApplicationException("Problem Executing Query: " + sQuery + " in Line "
                    + " with message: " + exc.Message + "\r\n" + exc.StackTrace, exc);
            }
            finally
            {
                if (Conn != null)
                    Conn.DisposeConnection();
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="sTableName"></param>
        /// <returns></returns>
        public DataTable ExecuteTable(string sQuery, string sTableName)
        {
            // Returns only the table named sTableName; any further result sets filled by Execute
            // are dropped with the DataSet.
            return Execute(sQuery, sTableName).Tables[sTableName];
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="sTableName"></param>
        /// <param name="SPP"></param>
        /// <returns></returns>
        public DataTable ExecuteTable(string sQuery, string sTableName, SPParameters SPP)
        {
            // Forwards by ref so output values set by the procedure reach the SPParameter entries
            // in SPP.
            return Execute(sQuery, sTableName, ref SPP).Tables[sTableName];
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="sTableName"></param>
        /// <param name="SPP"></param>
        /// <returns></returns>
        public DataTable ExecuteTable(string sQuery, string sTableName, ref SPParameters SPP)
        {
            return Execute(sQuery, sTableName, ref SPP).Tables[sTableName];
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sQuery"></param>
        /// <returns></returns>
        public object ExecuteScalar(string sQuery)
        {

            // Null binds to the non-ref overload, so the query runs as plain text.
            return ExecuteScalar(sQuery, null);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="SPP"></param>
        /// <returns></returns>
        public object ExecuteScalar(string sQuery, SPParameters SPP)
        {
            // The DataSet is filled under the table name "Scalar"; the first cell of the first
            // table is returned, and null when there is no table, no row or no column. A database
            // NULL comes back as DBNull, not null.
            DataSet ds = Execute(sQuery, "Scalar", SPP);

            if (ds.Tables.Count > 0)
                if (ds.Tables[0].Rows.Count > 0)
                    if (ds.Tables[0].Columns.Count > 0)
                        return ds.Tables[0].Rows[0][0];

            return null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="SPP"></param>
        /// <returns></returns>
        public object ExecuteScalar(string sQuery, ref SPParameters SPP)
        {
            // Same lookup as the overload above; both paths end in the ref Execute overload, so
            // output values reach SPP either way.
            DataSet ds = Execute(sQuery, "Scalar", ref SPP);

            if (ds.Tables.Count > 0)
                if (ds.Tables[0].Rows.Count > 0)
                    if (ds.Tables[0].Columns.Count > 0)
                        return ds.Tables[0].Rows[0][0];

            return null;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sQuery"></param>
        /// <returns></returns>
        public int ExecuteScalarInt(string sQuery)
        {
            int nReturnValue = 0;

            try
            {
                object oValue = ExecuteScalar(sQuery, null);
                // Null (no cell) and DBNull (database NULL) both become 0; any other value goes
                // through Convert.ToInt32, so "42" gives 42, a decimal 2.5 gives 2 under banker's
                // rounding, and non-numeric text or a value beyond the int range throws.
                nReturnValue = (oValue == null || oValue is DBNull) ? 0 : Convert.ToInt32(oValue);
            }
            catch
            {
                throw;
            }

            return nReturnValue;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="SPP"></param>
        /// <returns></returns>
        public int ExecuteScalarInt(string sQuery, SPParameters SPP)
        {
            int nReturnValue = 0;

            try
            {
                object oValue = ExecuteScalar(sQuery, SPP);
                // Same conversion as above: null or DBNull give 0, other values are converted and
                // may throw.
                nReturnValue = (oValue == null || oValue is DBNull) ? 0 : Convert.ToInt32(oValue);
            }
            catch
            {
                throw;
            }

            return nReturnValue;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sQuery"></param>
        /// <returns></returns>
        public string ExecuteScalarStr(string sQuery)
        {
            string sReturnValue = string.Empty;

            try
            {
                // With no cell ExecuteScalar returns null and calling ToString on it throws; the
                // catch turns that, like any query or connection failure, into an empty string.
                // DBNull also converts to "", so callers see "" for no row, NULL and failure
                // alike.
                sReturnValue = ((object)ExecuteScalar(sQuery, null)).ToString();
            }
            catch
            {
                sReturnValue = string.Empty;
            }

            return sReturnValue;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sQuery"></param>
        /// <param name="SPP"></param>
        /// <returns></returns>
        public string ExecuteScalarStr(string sQuery, SPParameters SPP)
        {
            string sReturnValue = string.Empty;

            try
            {
                // Same as above: a failure or a missing value yields an empty string.
                sReturnValue = ((object)ExecuteScalar(sQuery, SPP)).ToString();
            }
            catch
            {
                sReturnValue = string.Empty;
            }

            return sReturnValue;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="Names"></param>
        /// <param name="Values"></param>
        /// <param name="TableName"></param>
        /// <param name="Condition"></param>
        public void UpdateRow(string[] Names, string[] Values, string TableName, string Condition)
        {
            // Names and Values go into the statement text unchanged, so each value must already be
            // a valid SQL literal or expression, e.g. "'abc'" or "12".
            ExecuteNQ(BuildUpdateString(Names, Values, TableName, Condition));
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="Names"></param>
        /// <param name="Values"></param>
        /// <param name="TableName"></param>
        public void InsertRow(string[] Names, string[] Values, string TableName)
        {
            // Values are inserted verbatim, as in UpdateRow, so strings must carry their own
            // quotes.
            ExecuteNQ(BuildInsertString(Names, Values, TableName));
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="TableName"></param>
        /// <param name="Condition"></param>
        public void DeleteRow(string TableName, string Condition)
        {
            // A null or empty Condition makes the call do nothing, so this method issues no DELETE
            // without a WHERE clause.
            if (Condition != null)
                if (Condition != string.Empty)
                {
                    string sQuery = "DELETE FROM " + TableName + " WHERE " + Condition;
                    ExecuteNQ(sQuery);
                }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="Names"></param>
        /// <param name="Values"></param>
        /// <param name="TableName"></param>
        /// <param name="Condition"></param>
        /// <returns></returns>
        private string BuildUpdateString(string[] Names, string[] Values, string TableName, string Condition)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("UPDATE ");
            sb.Append(TableName);
            sb.Append(" SET ");

            // Names and Values are matched by index, so Values needs at least as many entries as
            // Names; a null or empty name skips its value too.
            for (int i = 0; i < Names.Length; i++)
            {
                if (Names[i] != null)
                    if (Names[i] != string.Empty)
                    {
                        sb.Append(Names[i]);
                        sb.Append("=");
                        sb.Append(Values[i]);
                        sb.Append(", ");
                    }
            }
            sb.Append(" WHERE ");
            sb.Append(Condition);
            // Each pair ends with ", ", so before WHERE the text ends in ",  WHERE "; replacing ",
            // " with " " removes that trailing comma. Example: Names {"A","B"}, Values
            // {"1","'x'"}, Condition "ID=5" give "UPDATE T SET A=1, B='x',  WHERE ID=5", then
            // "UPDATE T SET A=1, B='x' WHERE ID=5".
            sb.Replace(",  ", " ");

            return sb.ToString();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="Names"></param>
        /// <param name="Values"></param>
        /// <param name="TableName"></param>
        /// <returns></returns>
        private string BuildInsertString(string[] Names, string[] Values, string TableName)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("INSERT INTO ");
            sb.Append(TableName);
            sb.Append(" (");
            // Names and Values are written in two independent loops, so their lengths are not
            // compared here; a mismatch reaches the database as an invalid statement.
            foreach (string str in Names)
            {
                sb.Append(str);
                sb.Append(", ");
            }
            sb.Append(") VALUES (");
            foreach (string str in Values)
            {
                sb.Append(str);
                sb.Append(", ");
            }

            sb.Append(")\n");

            // Both lists end with ", " before their closing parenthesis, and this replace removes
            // both. Example: Names {"A","B"}, Values {"1","'x'"} give "INSERT INTO T (A, B, )
            // VALUES (1, 'x', )\n", then "INSERT INTO T (A, B) VALUES (1, 'x')\n".
            sb.Replace(", )", ")");

            return sb.ToString();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="SPP"></param>
        /// <param name="OPC"></param>
        private void SetParameters(SPParameters SPP, DbParameterCollection OPC)
        {
            // Builds concrete OracleParameter or SqlParameter objects rather than factory
            // parameters, because OracleDbType, CollectionType, ArrayBindSize and SqlDbType exist
            // only on those provider classes.
            switch (dbType)
            {
                case DataBaseType.Oracle:
                    foreach (SPParameter p in SPP)
                    {
                        try
                        {
                            OracleParameter parameter = new OracleParameter();
                            parameter.ParameterName = p.Name;
                            parameter.OracleDbType = p.ODbType;
                            parameter.CollectionType = p.OraCollectionType;
                            parameter.Direction = p.Direction;
                            // A null Value, a zero Size and a null ArrayBindSize are treated as
                            // not set and leave the OracleParameter defaults in place.
                            if (p.Value != null)
                                parameter.Value = p.Value;
                            if (p.Size != 0)
                                parameter.Size = p.Size;
                            if (p.ArrayBindSize != null)
                                parameter.ArrayBindSize = p.ArrayBindSize;
                            OPC.Add(parameter);
                        }
                        catch (Exception exc)
                        {
                            throw exc;
                        }
                    }
                    break;
                case DataBaseType.SQL:
                    foreach (SPParameter p in SPP)
                    {
                        try
                        {
                            SqlParameter parameter = new SqlParameter();
                            // The SPParameter itself is renamed to carry the "@" prefix SqlClient
                            // expects, so "Id" becomes "@Id"; GetParameters depends on this when
                            // it strips the first character.
                            if (!p.Name.StartsWith("@"))
                                p.Name = "@" + p.Name;
                            parameter.ParameterName = p.Name;
                            parameter.SqlDbType = p.SDbType;
                            // As for Oracle, a null Value and a zero Size mean not set.
                            if (p.Value != null)
                                parameter.Value = p.Value;
                            parameter.Direction = p.Direction;
                            if (p.Size != 0)
                                parameter.Size = p.Size;
                            OPC.Add(parameter);
                        }
                        catch (Exception exc)
                        {
                            throw exc;
                        }
                    }
                    break;

            }


        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="SPP"></param>
        /// <param name="OPC"></param>
        private void GetParameters(SPParameters SPP, DbParameterCollection OPC)
        {
            // Copies the values of Output and InputOutput parameters from the executed command
            // back onto the SPParameter entries; Input and ReturnValue entries keep their values.
            switch (dbType)
            {
                case DataBaseType.Oracle:
                    foreach (SPParameter p in SPP)
                    {
                        try
                        {
                            // Oracle names were not changed by SetParameters, so the provider
                            // parameter is found under the same name.
                            if (p.Direction == ParameterDirection.Output || p.Direction == ParameterDirection.InputOutput)
                                p.Value = OPC[p.Name].Value;
                        }
                        catch (Exception exc)
                        {
                            throw exc;
                        }
                    }
                    break;
                case DataBaseType.SQL:
                    foreach (SPParameter p in SPP)
                    {
                        try
                        {

                            // Runs for each entry, whatever its direction, and drops the "@" that
                            // SetParameters added, so "@Id" becomes "Id" again; a name that
                            // already had "@" before SetParameters also ends up without it. The
                            // lookup below adds the prefix back to find the provider parameter.
                            p.Name = p.Name.Substring(1);
                            if (p.Direction == ParameterDirection.Output || p.Direction == ParameterDirection.InputOutput)

                                p.Value = OPC[p.Name.StartsWith("@") ? p.Name : "@" + p.Name].Value;
                        }
                        catch (Exception exc)
                        {
                            throw exc;
                        }
                    }
                    break;

            }


        }
    }
}
