/*
 * Starts the print processor once per test class as a separate mono process, through an xUnit
 * class fixture, and drives it with PrintingProcessor over net.tcp. The fixture copies the build
 * folder named in the test assembly's metadata into a temporary folder. It writes a JSON settings
 * file that enables standalone mode, a free port, a template folder holding Test.tff and PDF
 * output into Documents, then blocks until the process prints its first output line. The tests
 * print a finished test, print to files, list labels, and call a port where nothing listens.
 * Dispose kills the process and deletes the folder.
 */
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Printing;
using UglyToad.PdfPig;

namespace Cliptest.Tests;

// The print processor 061 as the README starts it (ServiceHost.PrintProcessor.exe under Mono), from a copy of its folder
// whose settings put its WCF host on a free port, its templates and documents in a temporary folder, and print without printer.
public sealed class PrintProcessorService : IDisposable
{
    /// <summary>
    /// Holds the copied service under bin, the Test.tff template and the Documents output; Dispose
    /// deletes all of it.
    /// </summary>
    public readonly string Folder = Directory.CreateTempSubdirectory("pp").FullName;
    public readonly string Address;
    private readonly Process _mono;

    public PrintProcessorService()
    {
        // The source folder comes from an AssemblyMetadata attribute with the key
        // PrintProcessorFolder; First throws if no such attribute exists.
        string source = typeof(PrintProcessorService).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().First(a => a.Key == "PrintProcessorFolder").Value;
        string bin = Path.Combine(Folder, "bin");
        // Copies every file with its relative path kept, so the service runs from a private copy
        // whose settings file can be overwritten.
        foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
        {
            string target = Path.Combine(bin, Path.GetRelativePath(source, file));
            Directory.CreateDirectory(Path.GetDirectoryName(target));
            File.Copy(file, target);
        }
        // For a test with board B-17 and result IO, the first line renders "Board B-17 IO"; the
        // tests expect the clip's address on the second page.
        File.WriteAllText(Path.Combine(Folder, "Test.tff"), "Board {BoardTitle} {TestResult}\nClip {ClipAddress}");
        // Port 0 lets the operating system pick a free port, which is released again so the
        // service can bind it.
        TcpListener free = new(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        // System.Text.Json writes the anonymous object's property names as written, and the result
        // replaces the service's settings file in the copied folder.
        File.WriteAllText(Path.Combine(bin, "DORLELIO.PrintProcessor.Service.json"), JsonSerializer.Serialize(new
        {
            PrintProcessorStandaloneMode = true, WebInterfaceHttp = false, WcfHostPort = port,
            PrintProcessorIndividualTemplatePathActive = true, PrintProcessorIndividualTemplatePath = Folder,
            PrintProcessorPrintWithoutPrinter = true, SaveDocumentsToDiskAsPdf = true, SaveDocumentsToDiskPath = Path.Combine(Folder, "Documents"),
        }));
        // Standard output is redirected so the constructor can block on the service's first line.
        _mono = Process.Start(new ProcessStartInfo("mono", "ServiceHost.PrintProcessor.exe") { WorkingDirectory = bin, RedirectStandardOutput = true, Environment = { ["MONO_IOMAP"] = "all" } });
        _mono.StandardOutput.ReadLine(); // "... started." once OnStart has opened the WCF host
        // The address uses the machine name and the port that was written into the settings.
        Address = $"net.tcp://{Environment.MachineName}:{port}/";
    }

    public void Dispose()
    {
        // Waiting for the exit after the kill lets the process release its files before the folder
        // is deleted.
        _mono.Kill();
        _mono.WaitForExit();
        Directory.Delete(Folder, true);
    }
}

public class PrintingTests : IClassFixture<PrintProcessorService>
{
    private readonly PrintProcessorService _printProcessor;

    /// <summary>
    /// xUnit passes the one fixture instance that all tests in this class share.
    /// </summary>
    public PrintingTests(PrintProcessorService printProcessor) => _printProcessor = printProcessor;

    // A finished test whose label has two records: the general one and the clip's.
    private static Test FinishedTest()
    {
        // With one clip added, the label has two records: the general one and the clip's.
        Test test = Test.CreateEmpty();
        test.Result = TestResult.IO;
        test.Board.Title = "B-17";
        test.Board.Clips.Add(new Clip { LED = 1, Address = "A1" });
        return test;
    }

    private static string[] PdfPages(string file)
    {
        using PdfDocument pdf = PdfDocument.Open(file);
        return pdf.GetPages().Select(p => p.Text).ToArray();
    }

    [Fact]
    public void Print_ThePrintProcessorRendersTheLabelOfTheTest()
    {
        // The settings print without a printer and save every document as a PDF, so the rendered
        // label ends up in the Documents folder.
        ResultMessage result = new PrintingProcessor().Print(_printProcessor.Address, new PrinterEventing { PrinterName = "P1", LabelName = "Test.tff", PrinterType = "Win32" }, FinishedTest(), null);

        Assert.Equal(ResultCode.SUCCESS, result.Code);
        // Single requires exactly one PDF in Documents, and each record gives one page.
        string[] pages = PdfPages(Assert.Single(Directory.GetFiles(Path.Combine(_printProcessor.Folder, "Documents"))));
        Assert.Equal(2, pages.Length);
        Assert.Contains("B-17", pages[0]);
        Assert.Contains("A1", pages[1]);
        // A template that is not in the template folder makes Print return ERROR.
        Assert.Equal(ResultCode.ERROR, new PrintingProcessor().Print(_printProcessor.Address, new PrinterEventing { LabelName = "Missing.tff" }, FinishedTest(), null).Code);
    }

    [Fact]
    public void PrintToFile_WritesThePdfAndTheTextOfTheLabel()
    {
        string pdf = Path.Combine(_printProcessor.Folder, "out", "label.pdf"), text = Path.Combine(_printProcessor.Folder, "out", "label.txt");
        // The same settings are used with two file names; per the asserts below, a .pdf name
        // yields a PDF and a .txt name yields the label's text.
        PrinterEventing ToFile(string file) => new() { PrintToFileOnly = true, PrintProcessorAddress = _printProcessor.Address, LabelName = "Test.tff", FileName = file };

        Assert.Equal(ResultCode.SUCCESS, new PrintingProcessor().Print(_printProcessor.Address, ToFile(pdf), FinishedTest(), null).Code);
        Assert.Equal(ResultCode.SUCCESS, new PrintingProcessor().Print(_printProcessor.Address, ToFile(text), FinishedTest(), null).Code);

        Assert.Equal(2, PdfPages(pdf).Length);
        Assert.Contains("Clip A1", PdfPages(pdf)[1]);
        // Trim removes the whitespace around the text before it is compared.
        Assert.Equal("Board B-17 IO\nClip", File.ReadAllText(text).Trim());
    }

    [Fact]
    public void ListsTheLabelsOfThePrintProcessor()
    {
        // The template folder holds only Test.tff, so it is the only label listed.
        Assert.Equal(new[] { "Test.tff" }, new PrintingProcessor().GetLabels(_printProcessor.Address));
    }

    [Fact]
    public void NoPrintProcessor_PrintFailsAndListsAreEmpty()
    {
        // Port 0 picks a free port, and stopping the listener leaves nothing listening there.
        TcpListener port = new(IPAddress.Loopback, 0);
        port.Start();
        string address = $"net.tcp://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/PrintProcessor";
        port.Stop();

        Assert.Equal(ResultCode.ERROR, new PrintingProcessor().Print(address, new PrinterEventing(), Test.CreateEmpty(), null).Code);
        // An unreachable processor gives an empty printer list rather than an exception.
        Assert.Empty(new PrintingProcessor().GetPrinters(address));
    }
}
