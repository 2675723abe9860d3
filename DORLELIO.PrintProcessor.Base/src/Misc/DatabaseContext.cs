/*
 * Decides once per process which of two database schemas the configured connection string serves
 * and exposes the result in Context. The decision is made by test queries in the static
 * constructor.
 */
using DORLELIO.PrintProcessor.Base.Data;
using DORLELIO.PrintProcessor.Base.DataTypes.Enums;
using DORLELIO.PrintProcessor.Base.Misc.Settings;
using System.Linq;

namespace DORLELIO.PrintProcessor.Base.Misc
{
    /// <summary>
    /// Check via context the used database
    /// </summary>
    public static class DatabaseContext
    {
        public static DataTypes.Enums.DatabaseContext Context { get; set; }
        /// <summary>
        /// Probes both layouts once, on first access. If both respond, the later
        /// DORLELIO_PrintProcessor_1 probe wins. If neither responds, Context stays None.
        /// </summary>
        static DatabaseContext()
        {
            Context = DataTypes.Enums.DatabaseContext.None;

            // FirstOrDefault forces a real query against the table. Any exception, including a
            // failed connection, is caught and logged as a missing schema. Each context is
            // disposed before the next probe starts.
            using (COM_PRTContext ctx = new COM_PRTContext(Configuration.DbConnectionString))
            {
                try
                {
                    ctx.PrintJob.FirstOrDefault();
                    Logger.Log(LogLevels.Info, $"Schema COM_PRT could be found.");
                    Context = DataTypes.Enums.DatabaseContext.COM_PRT;
                }
                catch
                {
                    Logger.Log(LogLevels.Warn, $"Schema COM_PRT could not be found.");
                }
            }

            using (DORLELIO_PrintProcessor_1Context ctx = new DORLELIO_PrintProcessor_1Context(Configuration.DbConnectionString))
            {
                try
                {
                    ctx.ProcessJob_1.FirstOrDefault();
                    Logger.Log(LogLevels.Info, $"Schema DORLELIO_PrintProcessor_1 could be found.");
                    Context = DataTypes.Enums.DatabaseContext.DORLELIO_PrintProcessor_1;
                }
                catch
                {
                    Logger.Log(LogLevels.Warn, $"Schema DORLELIO_PrintProcessor_1 could not be found.");
                }
            }
        }
    }
}
