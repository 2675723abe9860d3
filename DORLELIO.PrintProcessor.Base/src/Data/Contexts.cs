/*
 * Maps two alternative print processor database layouts with Entity Framework 6 and calls their
 * stored procedures. Each context exposes its tables as DbSets and wraps each procedure in a
 * method that passes the procedure name and its arguments to StoredProcedure.Execute, in the
 * procedure's parameter order. That helper turns the arguments into positional SQL parameters,
 * runs EXEC, and copies the output values back into the caller's ObjectParameter instances.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Data;
using System.Data.Entity;
using System.Data.Entity.Core.Objects;
using System.Data.SqlClient;
using System.Linq;

namespace DORLELIO.PrintProcessor.Base.Data
{
    /// <summary>Print processor database, layout COM_PRT: table COM_PRT.PrintJob and its stored procedures.</summary>
    public class COM_PRTContext : DbContext
    {
        static COM_PRTContext()
        {
            // A null initializer stops Entity Framework from creating or checking the database, so
            // the tables must already exist. The static constructor runs this once, before the
            // type is first used.
            Database.SetInitializer<COM_PRTContext>(null);
        }

        public COM_PRTContext(string connectionString) : base(connectionString)
        {
        }

        public DbSet<PrintJob> PrintJob { get; set; }

        /// <summary>
        /// bint_ID goes both in and out: its current value is sent, and the procedure's value
        /// replaces it. bint_ErrorID receives the error id. Argument order must match the
        /// procedure's parameter order, because parameters are bound by position.
        /// </summary>
        public int PrintJob_write(ObjectParameter bint_ID, string printProcessor, string xml, DateTime? processTime, int? errorCode, string machineName, string serviceName, string userName, ObjectParameter bint_ErrorID)
        {
            return StoredProcedure.Execute(this, "[COM_PRT].[PrintJob_write]", bint_ID, printProcessor, xml, processTime, errorCode, machineName, serviceName, userName, bint_ErrorID);
        }

        public int Documents_add(long? printJobId, byte[] document, string contentType, string machineName, string serviceName, string userName, ObjectParameter bint_ErrorID)
        {
            return StoredProcedure.Execute(this, "[COM_PRT].[Documents_add]", printJobId, document, contentType, machineName, serviceName, userName, bint_ErrorID);
        }

        public int PrintJob_AddData(long? printJobId, string printProcessor, string data, string machineName, string serviceName, string userName, ObjectParameter int_ErrorCode, ObjectParameter str_ErrorText)
        {
            return StoredProcedure.Execute(this, "[COM_PRT].[PrintJob_AddData]", printJobId, printProcessor, data, machineName, serviceName, userName, int_ErrorCode, str_ErrorText);
        }
    }

    /// <summary>
    /// Only the listed properties are mapped, and the column names follow the property names.
    /// </summary>
    [Table("PrintJob", Schema = "COM_PRT")]
    public class PrintJob
    {
        [Key]
        public long ID { get; set; }
        public string PrintProcessor { get; set; }
        public string XML { get; set; }
        public int ErrorCode { get; set; }
        public DateTime? ProcessTime { get; set; }
        public DateTime CreateTime { get; set; }
    }

    /// <summary>Print processor database, layout DORLELIO_PrintProcessor_1: jobs, processed jobs and procedures.</summary>
    public class DORLELIO_PrintProcessor_1Context : DbContext
    {
        static DORLELIO_PrintProcessor_1Context()
        {
            Database.SetInitializer<DORLELIO_PrintProcessor_1Context>(null);
        }

        public DORLELIO_PrintProcessor_1Context(string connectionString) : base(connectionString)
        {
        }

        public DbSet<Job_1> Job_1 { get; set; }

        public DbSet<ProcessJob_1> ProcessJob_1 { get; set; }

        public int CompleteJob_1(long? jobId, int? errorCode, string errorText, string machineName, string serviceName, string userName, ObjectParameter int_ErrorCode, ObjectParameter str_ErrorText)
        {
            return StoredProcedure.Execute(this, "[dbo].[CompleteJob_1]", jobId, errorCode, errorText, machineName, serviceName, userName, int_ErrorCode, str_ErrorText);
        }

        public int SetPrintProcessor_1(string printProcessorName, string printers, string machineName, string serviceName, string userName, ObjectParameter int_ErrorCode, ObjectParameter str_ErrorText)
        {
            return StoredProcedure.Execute(this, "[dbo].[SetPrintProcessor_1]", printProcessorName, printers, machineName, serviceName, userName, int_ErrorCode, str_ErrorText);
        }
    }

    /// <summary>
    /// No schema is given, so Entity Framework uses its default schema, dbo.
    /// </summary>
    [Table("Job_1")]
    public class Job_1
    {
        [Key]
        public long Id { get; set; }
        public string ProcessorName { get; set; }
        public string Data { get; set; }
        public DateTime Created { get; set; }
    }

    [Table("ProcessJob_1")]
    public class ProcessJob_1
    {
        [Key]
        public long Id { get; set; }
        public long JobId { get; set; }
        public int ErrorCode { get; set; }
        public DateTime Processed { get; set; }
    }

    /// <summary>Runs a stored procedure with its arguments in order; ObjectParameters are its output parameters.</summary>
    internal static class StoredProcedure
    {
        public static int Execute(DbContext context, string name, params object[] arguments)
        {
            // Each argument becomes @p plus its index. An ObjectParameter becomes an InputOutput
            // parameter of size 4000, typed NVarChar for string, BigInt for long and Int for
            // anything else. A null value of either kind is sent as DBNull.
            SqlParameter[] parameters = arguments.Select((argument, i) => argument is ObjectParameter output
                ? new SqlParameter("@p" + i, output.ParameterType == typeof(string) ? SqlDbType.NVarChar : output.ParameterType == typeof(long) ? SqlDbType.BigInt : SqlDbType.Int, 4000) { Direction = ParameterDirection.InputOutput, Value = output.Value ?? DBNull.Value }
                : new SqlParameter("@p" + i, argument ?? DBNull.Value)).ToArray();
            // Example: Documents_add with seven arguments runs EXEC [COM_PRT].[Documents_add] @p0,
            // @p1, @p2, @p3, @p4, @p5, @p6 OUTPUT. The result is the count the database reports
            // for the command, not the procedure's return value.
            int result = context.Database.ExecuteSqlCommand($"EXEC {name} " + string.Join(", ", parameters.Select(p => p.ParameterName + (p.Direction == ParameterDirection.InputOutput ? " OUTPUT" : ""))), parameters);
            // parameters keeps the arguments' order, so index i pairs each ObjectParameter with
            // its SqlParameter. An output the procedure leaves NULL comes back as DBNull.Value.
            for (int i = 0; i < arguments.Length; i++)
                if (arguments[i] is ObjectParameter output)
                    output.Value = parameters[i].Value;
            return result;
        }
    }
}
