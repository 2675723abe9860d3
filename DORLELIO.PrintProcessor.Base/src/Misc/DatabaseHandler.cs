/*
 * Writes print-job results, rendered documents, report data and the machine's printer list to one
 * of two databases through stored procedures. DatabaseContext.Context is read on every call to
 * pick which database to use. Each method opens its own context with the configured connection
 * string and passes the machine, service and user names. Each then reads the procedure's numeric
 * output parameter, where zero means success and anything else is logged as an error.
 * Database_UpdateLabelID and AddPrinter log exceptions and swallow them, while
 * Database_AddDocument and Database_AddData let them reach the caller.
 */
using DORLELIO.PrintProcessor.Base.Data;
using DORLELIO.PrintProcessor.Base.DataTypes.Entities;
using DORLELIO.PrintProcessor.Base.DataTypes.Enums;
using DORLELIO.PrintProcessor.Base.Misc.Helper;
using DORLELIO.PrintProcessor.Base.Misc.Settings;
using Newtonsoft.Json;
using System;
using System.Data.Entity.Core.Objects;
using System.Data.Linq;
using System.Diagnostics;
using System.Reflection;
using System.Xml.Linq;
using ErrorCode = DORLELIO.PrintProcessor.Base.DataTypes.Enums.ErrorCode;

namespace DORLELIO.PrintProcessor.Base.Misc
{
    /// <summary>
    /// Isolate db operations
    /// </summary>
    public static class DatabaseHandler
    {
        private static readonly string ServiceName = Process.GetCurrentProcess().ProcessName + Assembly.GetEntryAssembly()?.GetName().Version;

        ///<summary>Update error id and print job id in database</summary>
        public static void Database_UpdateLabelID(Int64? printJobId, int? errorCode)
        {
          try
            {
                // The two context checks are separate ifs, so at most one branch runs for a given
                // Context value, and any other value makes the method do nothing.
                if (DatabaseContext.Context == DataTypes.Enums.DatabaseContext.DORLELIO_PrintProcessor_1)
                {
                    using (DORLELIO_PrintProcessor_1Context ctx = new DORLELIO_PrintProcessor_1Context(Misc.Settings.Configuration.DbConnectionString))
                    {
                        ObjectParameter returnValue = new ObjectParameter("int_ErrorCode", typeof(int));
                        ObjectParameter errorText = new ObjectParameter("str_ErrorText", typeof(string));

                        // The error text is sent whatever errorCode is, and a null errorCode is
                        // looked up by name as 1.
                        ctx.CompleteJob_1(printJobId,
                                           errorCode,
                                           $"Error while Printing [{Enum.GetName(typeof(ErrorCode), errorCode ?? 1)}], check log file.",
                                           Environment.MachineName,
                                           ServiceName,
                                           Environment.UserName,
                                           returnValue,
                                           errorText);

                        // The procedure reports failure through this output parameter rather than
                        // by throwing, so it must be checked after the call.
                        if ((int)returnValue.Value != 0)
                        {
                            Logger.Log(LogLevels.Error, $"Database update error for printJobID {printJobId} proceed an error. ErrorCode[{returnValue.Value}]/ErrorText[{errorText.Value}]");
                        }
                        else
                        {
                            Logger.Log(LogLevels.Trace, $"Database update completed for printJobID {printJobId}.");
                        }
                    }
                }

                if(DatabaseContext.Context == DataTypes.Enums.DatabaseContext.COM_PRT)
                {
                    using (COM_PRTContext ctx = new COM_PRTContext(Misc.Settings.Configuration.DbConnectionString))
                    {
                        // The COM_PRT procedure reports its result as an Int64 error id with no
                        // error text, so the check below unboxes to Int64 and logs only that id.
                        ObjectParameter returnValue = new ObjectParameter("bint_ErrorID", typeof(Int64));
                        // A null job id is sent as -1, because the parameter is typed Int64 and is
                        // also read back by the procedure.
                        ObjectParameter bint_ID = new ObjectParameter("bint_ID", typeof(Int64)) { Value = printJobId ?? -1 };

                        // bint_ID carries the job id in, the two nulls pass no value for those
                        // inputs, and DateTime.Now stamps the write with local time.
                        ctx.PrintJob_write(bint_ID, null, null, DateTime.Now, errorCode, Environment.MachineName, ServiceName, Environment.UserName, returnValue);

                        // If the procedure leaves the output null or DBNull, this cast throws, and
                        // the catch below logs that failure instead.
                        if ((Int64)returnValue.Value != 0)
                        {
                            Logger.Log(LogLevels.Error, $"Database update error for printJobID {printJobId} proceed an error. ErrorCode[{returnValue.Value}]");
                        }
                        else
                        {
                            Logger.Log(LogLevels.Trace, $"Database update completed for printJobID {printJobId}.");
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from either branch, including connection failures, are logged here
                // with the exception and not rethrown, so the caller carries on as if the update
                // ran.
                Logger.Log(LogLevels.Error, $"Database update exception for printJobID {printJobId}", e);
            }
        }

        /// <summary>
        /// Skipped only for DORLELIO_PrintProcessor_1, so it also runs when Context is None. There
        /// is no try/catch here, so database exceptions reach the caller.
        /// </summary>
        public static void Database_AddDocument(Int64? printJobId, Binary docBinary)
        {
            // Returns before any database work, so for this context nothing is stored and nothing
            // is logged.
            if (DatabaseContext.Context == Base.DataTypes.Enums.DatabaseContext.DORLELIO_PrintProcessor_1)
                return;

            using (COM_PRTContext ctx = new COM_PRTContext(Misc.Settings.Configuration.DbConnectionString))
            {
                ObjectParameter returnValue = new ObjectParameter("bint_ErrorID", typeof(Int64));

                // docBinary must not be null, since ToArray is called on it. The content type is
                // always sent as PDF, whatever the bytes hold.
                ctx.Documents_add(printJobId,
                                   docBinary.ToArray(),
                                   "application/PDF",
                                   Environment.MachineName,
                                   ServiceName,
                                   Environment.UserName,
                                   returnValue);

                // Unlike in Database_UpdateLabelID, a null output or a failed unboxing here throws
                // straight to the caller.
                if ((Int64)returnValue.Value != 0)
                {
                    Logger.Log(LogLevels.Error, $"Add document to Database for printJobID [{printJobId}] fails with error. ErrorCode: [{returnValue.Value}].");
                    return;
                }
                Logger.Log(LogLevels.Trace, $"Add document to Database for printJobID [{printJobId}] successfully.");
            }
        }

        /// <summary>
        /// Stores the job's report in COM_PRT and is skipped for DORLELIO_PrintProcessor_1, like
        /// Database_AddDocument. Exceptions from serialization or from the procedure are not caught
        /// here.
        /// </summary>
        public static void Database_AddData(Int64? printJobId, ReportContent reportContent)
        {
            if (DatabaseContext.Context == Base.DataTypes.Enums.DatabaseContext.DORLELIO_PrintProcessor_1)
                return;

            using (COM_PRTContext ctx = new COM_PRTContext(Misc.Settings.Configuration.DbConnectionString))
            {
                ObjectParameter returnValue = new ObjectParameter("int_ErrorCode", typeof(int));
                ObjectParameter errorText = new ObjectParameter("str_ErrorText", typeof(string));

                // The report is stored as XML text. The full payload is also logged at Trace
                // level, so log size grows with report size.
                XElement reportData = SerializationHelper.serialize<ReportContent>(reportContent);

                // SaveOptions.None keeps the indentation, so the stored and logged text is
                // formatted XML with line breaks.
                string data = reportData.ToString(System.Xml.Linq.SaveOptions.None);

                Logger.Log(LogLevels.Trace, "Reported data to Database [" + data + "]");

                ctx.PrintJob_AddData(printJobId,
                                      Configuration.PrintProcessorName,
                                      data,
                                      Environment.MachineName,
                                      ServiceName,
                                      Environment.UserName,
                                      returnValue,
                                      errorText);

                if ((int)returnValue.Value != 0)
                {
                    Logger.Log(LogLevels.Error, $"Add report data to Database for printJobID [{printJobId}] fails with error. ErrorCode: [{returnValue.Value}].");
                    return;
                }
                Logger.Log(LogLevels.Trace, $"Add report data to Database for printJobID [{printJobId}] successfully.");
            }

        }

        /// <summary>
        /// Skipped only for COM_PRT. The printer list returned by RawPrinterHelper is sent as a
        /// single JSON string, and exceptions are logged, not rethrown.
        /// </summary>
        public static void AddPrinter()
        {
            // This is the reverse of the guard in the document methods. For any context except
            // COM_PRT, the DORLELIO_PrintProcessor_1 procedure is called.
            if (DatabaseContext.Context == Base.DataTypes.Enums.DatabaseContext.COM_PRT)
                return;
            try
            {
                Logger.Log(LogLevels.Trace, "Try to add Printers to DB.");
                using (DORLELIO_PrintProcessor_1Context ctx = new DORLELIO_PrintProcessor_1Context(Misc.Settings.Configuration.DbConnectionString))
                {
                    // The whole printer list from RawPrinterHelper goes into one JSON string, so
                    // the procedure gets it as a single parameter value.
                    string jsanPrinter = JsonConvert.SerializeObject(RawPrinterHelper.GetPrinter());

                    // Prepare return values
                    ObjectParameter returnValue = new ObjectParameter("int_ErrorCode", typeof(int));
                    ObjectParameter errorText = new ObjectParameter("str_ErrorText", typeof(string));

                    ctx.SetPrintProcessor_1(
                                Misc.Settings.Configuration.PrintProcessorName,
                                jsanPrinter,
                                Environment.MachineName,
                                ServiceName,
                                Environment.UserName,
                                returnValue,
                                errorText);

                    // Check return values
                    if ((int)returnValue.Value != 0)
                    {
                        // Only the error text is logged, not the code. A null text makes ToString
                        // throw, and the catch below then logs that exception instead.
                        Logger.Log(LogLevels.Error, errorText.Value.ToString());
                    }
                    else
                    {
                        Logger.Log(LogLevels.Info, "Printer information is submitted to DRARIVEX");
                    }
                }
            }
            catch (Exception e)
            {
                // Failures are logged and swallowed, so a database outage while registering
                // printers does not stop the caller.
                Logger.Log(LogLevels.Error, "Exception during add printer", e);
            }
        }

    }
}
