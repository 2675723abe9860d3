/*
 * Runs the print service in database poll mode against a throwaway SQL database built from a
 * layout script, then inserts label jobs as rows and waits until the service marks them processed.
 * Each test must call StartService first. It creates the database and points the static
 * Configuration at that database and at a per-test folder holding the Label.tff template. It then
 * reruns DatabaseContext's static initializer so the schema probe sees this database, and starts
 * the service. Tests poll with WaitFor and check error codes and stored PDFs. Dispose stops the
 * service and resets the static settings that other test classes share.
 */
using System.IO;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using DORLELIO.PrintProcessor.Base.DataTypes.Enums;
using DORLELIO.PrintProcessor.Base.Misc;
using DORLELIO.PrintProcessor.Service;
using UglyToad.PdfPig;
using Configuration = DORLELIO.PrintProcessor.Base.Misc.Settings.Configuration;
using DatabaseContext = DORLELIO.PrintProcessor.Base.Misc.DatabaseContext;

namespace Cliptest.Tests
{
    /// <summary>
    /// The service's poll mode on the SQL Server stand-in with the print database as 058 ships it: jobs that a
    /// line put in the database are printed and their status goes back through the database's procedures.
    /// </summary>
    public class PrintJobPollingTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder for
        /// templates, temporary files and logs, and Dispose deletes it with all its contents.
        /// </summary>
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pp" + Guid.NewGuid().ToString("N"))).FullName;
        private SqlServerStandIn _sqlServer;
        private PrintProcessorServiceClass _service;

        public void Dispose()
        {
            // The null checks cover a test that fails before StartService has set these fields.
            // The service is stopped first, while its database still exists.
            _service?.ServiceStop();
            _sqlServer?.Dispose();
            // the other tests' service runs without a database
            DatabaseContext.Context = default;
            Configuration.SaveDocumentsToDatabase = false;
            Directory.Delete(_dir, true);
        }

        // The service as the SCM starts it, on a database with the given layout script.
        private void StartService(string layoutScript)
        {
            // The argument maps a database name to the script that creates it. The same name is
            // passed for the connection string and for every Query below.
            _sqlServer = new SqlServerStandIn("DORLELIO_PrintProcessor=DORLELIO.PrintProcessor.Base/src/Data/" + layoutScript);
            Configuration.DbConnectionString = _sqlServer.ConnectionString("DORLELIO_PrintProcessor");
            Configuration.PrintProcessorName = "PP-Line1";
            // A one-second poll cycle keeps the wait for processed jobs short compared with
            // WaitFor's 30-second limit.
            Configuration.PrintProcessorPollCycleInSec = 1;
            Configuration.PrintProcessorStandaloneMode = false;
            Configuration.SaveDocumentsToDatabase = true;
            Configuration.SaveDocumentsToDiskAsPdf = false;
            Configuration.PrintProcessorIndividualTemplatePathActive = Configuration.PrintProcessorIndividualTempPathActive = true;
            // Templates and temporary files both go to the per-test folder, so the service finds
            // the Label.tff written below and finds no Missing.tff.
            Configuration.PrintProcessorIndividualTemplatePath = Configuration.PrintProcessorIndividualTempPath = _dir;
            Configuration.WcfHost = Configuration.WebInterfaceHttp = Configuration.WebInterfaceHttps = false;
            Configuration.NLogLogPath = _dir;
            // The placeholders match the Name attributes of the V elements in Job, so the first
            // record renders as "Board B-1 Result OK" and the second as "Board B-2 Result NOK".
            File.WriteAllText(Path.Combine(_dir, "Label.tff"), "Board {Board} Result {Result}");
            // the schema probe runs once per process, at the service's start: here on this database
            typeof(DatabaseContext).TypeInitializer.Invoke(null, null);
            _service = new PrintProcessorServiceClass();
            _service.ServiceStart();
        }

        // A label job as a line writes it: two records.
        private static string Job(string label) =>
            new XElement("PrintData", new XElement("LabelName", label), new XElement("PrinterName", "Printer-1"), new XElement("PrinterType", "Win32"),
                new XElement("PrintWithoutPrinter", true),
                new XElement("PSData", new XElement("PSData", new XElement("Form", new XElement("Records",
                    new XElement("Record", new XElement("V", new XAttribute("Name", "Board"), "B-1"), new XElement("V", new XAttribute("Name", "Result"), "OK")),
                    new XElement("Record", new XElement("V", new XAttribute("Name", "Board"), "B-2"), new XElement("V", new XAttribute("Name", "Result"), "NOK"))))))).ToString();

        private List<object[]> Query(string sql, params object[] values) => _sqlServer.Query("DORLELIO_PrintProcessor", sql, values);

        /// <summary>
        /// Polls until the query returns at least count rows or 30 seconds pass. On timeout it
        /// still returns the rows from the last poll, so the asserts that follow report the
        /// shortfall.
        /// </summary>
        private List<object[]> WaitFor(string sql, int count)
        {
            List<object[]> rows = null;
            // Assigning inside the lambda keeps the rows from the final poll for the return.
            SpinWait.SpinUntil(() => (rows = Query(sql)).Count >= count, 30000);
            return rows;
        }

        [Fact]
        public void ComPrt_PolledJobIsPrinted_ItsStatusAndPdfGoBack_AMissingTemplateGetsItsErrorStatus()
        {
            StartService("COM_PRT.sql");
            // Both jobs go to this processor's name: one uses the template that exists and one
            // uses a template that does not.
            Query("INSERT INTO COM_PRT.PrintJob (PrintProcessor, XML, CreateTime) VALUES (@p0, @p1, GETDATE()), (@p0, @p2, GETDATE())",
                "PP-Line1", Job("Label.tff"), Job("Missing.tff"));

            // A set ProcessTime marks a job the service has finished. ORDER BY ID keeps insertion
            // order, so the Label.tff job comes first and the Missing.tff job second.
            var jobs = WaitFor("SELECT XML, ErrorCode FROM COM_PRT.PrintJob WHERE ProcessTime IS NOT NULL ORDER BY ID", 2);

            // A job whose template is missing ends with the ContainsNoPages status.
            Assert.Equal(new object[] { (int)PrintStatuses.Success, (int)PrintStatuses.ContainsNoPages }, jobs.Select(j => j[1]));
            // Single fails unless exactly one document row joins to a job with error code 0.
            var document = Query("SELECT d.ContentType, d.Document FROM COM_PRT.Documents d JOIN COM_PRT.PrintJob j ON j.ID = d.PrintJobID WHERE j.ErrorCode = 0").Single();
            Assert.Equal("application/PDF", document[0]);
            // One page per record, in record order, with the placeholders filled from each record.
            using (PdfDocument pdf = PdfDocument.Open((byte[])document[1]))
                Assert.Equal(new[] { "Board B-1 Result OK", "Board B-2 Result NOK" }, pdf.GetPages().Select(p => p.Text));
        }

        [Fact]
        public void SecondGeneration_ServiceRegistersItself_AndCompletesThePolledJob()
        {
            StartService("DORLELIO_PrintProcessor_1.sql");
            // Starting the service registers it in PrintProcessor_1 under its configured name, and
            // Assert.Single checks that exactly one such row exists.
            Assert.Single(Query("SELECT Printers FROM PrintProcessor_1 WHERE Name = @p0", "PP-Line1"));
            // This layout stores the same kind of job under different table and column names:
            // processor name, data and creation time.
            Query("INSERT INTO Job_1 (ProcessorName, Data, Created) VALUES (@p0, @p1, GETDATE())", "PP-Line1", Job("Label.tff"));

            // A job counts as processed once a ProcessJob_1 row refers to it.
            var processed = WaitFor("SELECT p.ErrorCode FROM ProcessJob_1 p JOIN Job_1 j ON j.Id = p.JobId", 1);

            Assert.Equal((int)PrintStatuses.Success, Assert.Single(processed)[0]);
        }
    }
}
