/*
 * Exercises the print processor service in-process. Most tests pass XML DataContainer requests
 * through the WCF service class and read the Result code and Data of the reply. Others drive a
 * Printer against a raw-IP listener, the configuration controller, the web host and the service
 * start. The constructor points every template, temp, document and log path at one temporary
 * folder, turns off the WCF and HTTP hosts, gives the database port 1 on loopback with a
 * one-second timeout, and writes one text template. Configuration is static and shared, so test
 * parallelization is switched off for the assembly, and Dispose removes the configuration file and
 * the folder.
 */
using System.IO;
using System.Xml.Linq;
using DORLELIO.PrintProcessor.Base.DataTypes.Enums;
using DORLELIO.PrintProcessor.Base.DataTypes.Settings;
using DORLELIO.PrintProcessor.Base.Misc;
using DORLELIO.PrintProcessor.Service;
using DORLELIO.PrintProcessor.Service.Misc;
using DORLELIO.PrintProcessor.Service.WCF;
using DORLELIO.PrintProcessor.WebInterface.Controllers;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using UglyToad.PdfPig;
using Configuration = DORLELIO.PrintProcessor.Base.Misc.Settings.Configuration;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cliptest.Tests
{
    public class PrintProcessorTests : IDisposable
    {
        private readonly string _dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pp" + Guid.NewGuid().ToString("N"))).FullName;

        public PrintProcessorTests()
        {
            Configuration.PrintProcessorIndividualTemplatePathActive = true;
            Configuration.PrintProcessorIndividualTemplatePath = _dir;
            Configuration.PrintProcessorIndividualTempPathActive = true;
            Configuration.PrintProcessorIndividualTempPath = _dir;
            Configuration.SaveDocumentsToDiskPath = _dir;
            Configuration.DbConnectionString = "Data Source=127.0.0.1,1;Initial Catalog=PP;User ID=pp;Password=secret;Connect Timeout=1";
            Configuration.WcfHost = Configuration.WebInterfaceHttp = false;
            Configuration.NLogLogPath = _dir;
            Configuration.NLogLogPriority = LogLevels.Debug;
            Logger.SetLogPath(_dir);
            Logger.SetLogLevel(LogLevels.Debug);
            // A template whose {Board} and {Result} fields take the record values B-17 and OK from
            // Job.
            File.WriteAllText(Path.Combine(_dir, "Test.tff"), "Board {Board}\nResult {Result}");
        }

        public void Dispose()
        {
            // File.Delete does not throw when no test has written the configuration file.
            File.Delete(Configuration.ConfigurationFile);
            Directory.Delete(_dir, true);
        }

        private static XElement Job(string label, string printerType, params XElement[] extra) =>
            new XElement("PrintData", new XElement("LabelName", label), new XElement("PrintCopies", 1), new XElement("PrinterName", "127.0.0.1"),
                new XElement("PrinterType", printerType), extra,
                new XElement("PSData", new XElement("PSData", new XElement("Form", new XElement("Records",
                    new XElement("Record", new XElement("V", new XAttribute("Name", "Board"), "B-17"), new XElement("V", new XAttribute("Name", "Result"), "OK")))))));

        // The request as the Cliptest printing plug-in (040) sends it over WCF.
        private static XElement Request(string action, XElement data = null) =>
            new WCFPrintProcessorServiceClass().RequestToPrintProcessor(new XElement("DataContainer", new XAttribute("ProcessAction", action),
                new XElement("Data", data ?? new XElement("Empty")), new XElement("Result", new XElement("Code", "SUCCESS"))));

        private static string Code(XElement reply) => reply.Element("Result").Element("Code").Value;

        /// <summary>
        /// Joins the text of all pages so assertions can search the whole PDF.
        /// </summary>
        private static string PdfText(byte[] pdf)
        {
            using (PdfDocument document = PdfDocument.Open(pdf))
                return string.Join(" ", document.GetPages().Select(p => p.Text));
        }

        [Fact]
        public void Print_SavesTheRenderedPdfAndPrintsWithoutPrinter()
        {
            XElement reply = Request("PrintDocument", Job("Test.tff", "Win32", new XElement("DocumentName", "Doc1"),
                new XElement("SaveDocumentsToDiskAsPdf", true), new XElement("PrintWithoutPrinter", true)));

            Assert.Equal("SUCCESS", Code(reply));
            // The saved file is named from DocumentName with .pdf added, in the
            // SaveDocumentsToDiskPath folder.
            Assert.Contains("B-17", PdfText(File.ReadAllBytes(Path.Combine(_dir, "Doc1.pdf"))));
        }

        [Fact]
        public void Print_UnknownTemplate_ReportsError()
        {
            XElement reply = Request("PrintDocument", Job("Missing.tff", "Win32", new XElement("SaveDocumentsToDiskAsPdf", true)));

            // No Missing.tff exists in the template folder, so the reply is an error.
            Assert.Equal("ERROR", Code(reply));
        }

        [Fact]
        public void CreatePdf_ReturnsThePdfOfTheRecords()
        {
            XElement reply = Request("PrintDocumentToPDF", Job("Test.tff", "PdfFile"));

            // The PDF comes back base64-encoded in the reply, named after the label with .pdf
            // appended.
            Assert.Equal("Test.tff.pdf", reply.Element("Data").Element("PDFFile").Element("Name").Value);
            Assert.Contains("OK", PdfText(Convert.FromBase64String(reply.Element("Data").Element("PDFFile").Element("File").Value)));
        }

        [Fact]
        public void CreateText_ReturnsTheTextOfTheRecords()
        {
            XElement file = Request("PrintDocumentToText", Job("Test.tff", "PdfFile")).Element("Data").Element("PDFFile");

            Assert.Equal("Test.tff.txt", file.Element("Name").Value);
            // The fields are replaced and the template's line break is kept; Trim drops
            // surrounding whitespace.
            Assert.Equal("Board B-17\nResult OK", file.Element("File").Value.Trim());
        }

        [Fact]
        public void InvalidRequests_GetAnErrorReplyWithItsMessage()
        {
            var service = new WCFPrintProcessorServiceClass();
            XElement Message(XElement reply) => reply.Element("Result").Element("Message");

            // A null request still gets a reply, whose message says the input was null.
            Assert.StartsWith("Input is null", Message(service.RequestToPrintProcessor(null)).Value);
            // An action the service does not know yields ERROR with an invalid-input message.
            XElement unknown = Request("PrintDocumentToJpg");
            Assert.Equal("ERROR", Code(unknown));
            Assert.StartsWith("Invalid input data", Message(unknown).Value);
        }

        [Fact]
        public void ListsOfPrintersAndLabels()
        {
            // Only the code of the printer list is checked, not its contents.
            Assert.Equal("SUCCESS", Code(Request("GetListOfAllAvialablePrinter")));
            // Labels are the template files in the folder, and Test.tff is the only one at this
            // point.
            Assert.Equal(new[] { "Test.tff" }, Request("GetListOfAllAvialableLabels").Element("Data").Element("LabelNames").Elements("Name").Select(n => n.Value));
        }

        [Fact]
        public void GetLastLogFile_ReturnsTheLogLines()
        {
            // A first request so the log holds a receive line to return.
            Request("GetListOfAllAvialableLabels");

            Assert.Contains(Request("GetLastLogFile").Descendants("Line"), l => l.Value.Contains("Receive call from client"));
        }

        [Fact]
        public void GetApplicationSettings_MasksPasswords()
        {
            // A password set just before the request must not appear anywhere in the returned
            // settings.
            Configuration.CertificatePassword = "secret";

            XElement settings = Request("GetApplicationSettings").Element("Data").Element("ApplicationSettings");

            Assert.DoesNotContain("secret", settings.ToString());
            // The connection string keeps its shape, with only the password value replaced.
            Assert.Contains("Password=XXXXXXXXXX", settings.Element("DbConnectionString").Value);
            Assert.Equal("XXXXXXXXXX", settings.Element("CertificatePassword").Value);
        }

        [Fact]
        public void RfidLabel_GoesAsZplWithRfidCommandsToTheZebraPrinter()
        {
            // A ZPL template; the RFID commands are expected inside it just before ^XZ.
            File.WriteAllText(Path.Combine(_dir, "Rfid.tff"), "^XA^FO20,20^FD{Board}^FS^XZ");
            using (var zebra = new ZebraPrinter.ZebraPrinter())
            {
                // The listener's port becomes the raw-IP port the printer connects to.
                Configuration.RawIpPort = zebra.Port;
                var rfid = new XElement("RfidData", new XElement("EpcMem", new XElement("EpcMemoryRawData", new XElement("RawData", "AB1"),
                    new XElement("PaddingOfData", "PadWithZeroes"))), new XElement("AccessPassword", "11223344"));

                // Constructing the Printer with job 7 sends the job; the test then waits for what
                // the listener receives.
                new Printer("127.0.0.1", new PrintData(7, Job("Rfid.tff", "ZPLPrinter", new XElement("UseRfid", true), rfid).ToString(), DateTime.Now));

                // Allows up to 30 seconds for the printed ZPL to arrive.
                Assert.True(zebra.Jobs.TryTake(out string zpl, 30000));
                // "AB1" in 6-bit code: 000001 000010 110001, padded with zeroes in front to 3 bytes: 00 10 B1.
                Assert.Equal("^XA^FO20,20^FDB-17^FS^RS8\n^RFW,H,,,A\n^FD0010B1^FS\n^RFW,H,P^FD11223344,^FS\n^RLM,,L,L,L^FS^XZ", zpl);
                // The access password is written to the log only as asterisks.
                Assert.Contains("^RFW,H,P^FD****,****^FS", File.ReadAllText(Logger.GetLogPath()));
            }
        }

        [Fact]
        public void RfidLabel_UserMemoryFromItsTemplate_SetsTheUmBitInThePcHeader()
        {
            File.WriteAllText(Path.Combine(_dir, "Rfid.tff"), "^XA^FO20,20^FD{Board}^FS^XZ");
            // The _um template holds the data for user memory, which GenerateFromFile takes from
            // the file.
            File.WriteAllText(Path.Combine(_dir, "Rfid_um.tff"), "AB1");
            using (var zebra = new ZebraPrinter.ZebraPrinter())
            {
                Configuration.RawIpPort = zebra.Port;
                var rfid = new XElement("RfidData", new XElement("EpcMem", new XElement("EpcMemoryRawData", new XElement("RawData", "AB1"),
                    new XElement("Pc", new XElement("UseProtocolControl", true), new XElement("AfiString", "00")))),
                    new XElement("UserMemoryRawData", new XElement("GenerateFromFile", true)));

                // Uses the same printing path as above with job 8, this time with a PC header and
                // user memory.
                new Printer("127.0.0.1", new PrintData(8, Job("Rfid.tff", "ZPLPrinter", new XElement("UseRfid", true), rfid).ToString(), DateTime.Now));

                Assert.True(zebra.Jobs.TryTake(out string zpl, 30000));
                // PC header: a length of 2 words (0x10) with the UM bit (0x04) set, and AFI 00.
                Assert.Contains("^RFW,H,1,2,1^FD1400^FS", zpl);
            }
        }

        [Fact]
        public void WebConfiguration_GetAndSet()
        {
            var controller = new ConfigurationController();
            // GetConfiguration wraps the model as JSON in a Result whose Data is itself JSON, so
            // it is parsed twice.
            var model = JsonConvert.DeserializeObject<ConfigModel>(JsonConvert.DeserializeObject<DORLELIO.PrintProcessor.Base.DataTypes.Web.Result>(
                (string)((OkObjectResult)controller.GetConfiguration()).Value).Data);
            model.PrintProcessorName = "Line 4";

            Assert.IsType<OkObjectResult>(controller.SetConfiguration(model));
            Assert.Equal("Line 4", Configuration.PrintProcessorName);
            // Setting the configuration also saves it to the configuration file.
            Assert.Contains("Line 4", File.ReadAllText(Configuration.ConfigurationFile));
            Assert.IsType<BadRequestObjectResult>(controller.SetConfiguration(null));
        }

        [Fact]
        public void WebConfiguration_AnswersAProgram_ButAllowsNoForeignOrigin()
        {
            var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            // A free port for the web host: bind to port 0, read the assigned port, release it.
            Configuration.WebInterfaceHttpPort = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Configuration.WebInterfaceHttp = true;
            DORLELIO.PrintProcessor.WebInterface.WebHosting.Start();
            try
            {
                using (var client = new System.Net.WebClient())
                {
                    client.Headers.Add("Origin", "http://other.example");
                    string reply = null;
                    // Retries up to 100 times, 200 ms apart, for about 20 seconds in all, while
                    // the host starts listening.
                    for (int i = 0; i < 100 && reply == null; i++)
                        try { reply = client.DownloadString($"http://127.0.0.1:{Configuration.WebInterfaceHttpPort}/Configuration/GetConfiguration"); }
                        catch (System.Net.WebException) { Thread.Sleep(200); }

                    Assert.Contains("DbConnectionString", reply);
                    // The reply arrives, but no CORS header allows the foreign origin.
                    Assert.Null(client.ResponseHeaders["Access-Control-Allow-Origin"]);
                }
            }
            finally
            {
                // Stopped in finally so a failed assertion does not leave the host running for the
                // next test.
                DORLELIO.PrintProcessor.WebInterface.WebHosting.Stop();
            }
        }

        [Fact]
        public void Start_Unlicensed_RunsInDemoModeAndPollsWithoutDatabase()
        {
            var service = new PrintProcessorServiceClass();
            service.ServiceStart();
            // Waits one poll cycle plus two seconds so that at least one cycle runs and logs.
            Thread.Sleep(Configuration.PrintProcessorPollCycleInSec * 1000 + 2000);
            service.ServiceStop();

            string log = File.ReadAllText(Logger.GetLogPath());
            Assert.Contains("Demo mode is started", log);
            // Without a licence, the log must show demo mode, a failed printer add and a poll that
            // found no database rows.
            Assert.Contains("Exception during add printer", log);
            Assert.Contains("No matching database entries found in this cycle", log);
        }
    }
}
