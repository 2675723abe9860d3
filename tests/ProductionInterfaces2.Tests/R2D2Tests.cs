/*
 * Runs the R2D2 processor with a database connection that points at a closed local port and checks
 * that a label scan and a finished test take their failure paths. Before Init, the test writes a
 * .config beside the entry assembly with the database name and type. It also writes an encrypted
 * Connections.sxml beside the database library. The label scan comes back as OK with its data
 * replaced by "Not Found", and the finished test reports that the label registration returned
 * False. Dispose deletes both files, the log files written into the working folder, and the
 * per-test settings folder.
 */
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Interface.R2D2;
using DORLELIO.Library.Settings;

namespace Cliptest.Tests;

/// <summary>
/// Puts the class in an xUnit collection for the static settings folder, so it does not run in
/// parallel with the other tests in that collection.
/// </summary>
[Collection("SettingsFolder")]
public class R2D2Tests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("r2d2").FullName;
    /// <summary>
    /// Files written outside the temporary folder, which Dispose deletes one by one.
    /// </summary>
    private readonly List<string> _files = new();

    public void Dispose()
    {
        _files.ForEach(File.Delete);
        // 007's log file C:\R2D2\<date>_R2D2.log.txt is a plain file name here
        foreach (var log in Directory.GetFiles(Environment.CurrentDirectory).Where(f => Path.GetFileName(f).StartsWith(@"C:\R2D2\"))) File.Delete(log);
        Directory.Delete(_dir, true);
    }

    [Fact]
    public async Task LabelAndResultReachNoOracleAndTheErrorPathsRun()
    {
        // 006/007 read the database name from the program's config and the connection from Connections.sxml beside LORLEDOR.Db.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        // The listener is stopped right away, so the database address below leads to a port where
        // nothing listens.
        listener.Start();
        int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // The file sits beside the entry assembly and is listed in _files, so Dispose removes it.
        string config = Assembly.GetEntryAssembly().Location + ".config";
        File.WriteAllText(config, "<configuration><appSettings><add key=\"DATABASE\" value=\"R2D2\"/><add key=\"DBTYPE\" value=\"ORACLE\"/></appSettings></configuration>");
        string connections = Path.Combine(Path.GetDirectoryName(typeof(LORLEDOR.Db.Command).Assembly.Location), "Connections.sxml");
        // The file holds the IV first, then the ciphertext. The key is the SHA-256 hash of a UTF-8
        // string, which makes it 32 bytes long.
        using (var aes = Aes.Create())
        {
            aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes("XMLCRYPT_KEY_PLACEHOLDER"));
            using var stream = File.Create(connections);
            stream.Write(aes.IV);
            // The using declarations dispose the CryptoStream before the file stream, so the final
            // block is flushed before the file closes.
            using var crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write);
            // The database address uses the closed port, so every connection attempt fails.
            crypto.Write(Encoding.UTF8.GetBytes($"<Connections><Connection Name=\"R2D2\"><Database>127.0.0.1:{closedPort}/XE</Database><Username>r2d2</Username><Password>x</Password></Connection></Connections>"));
        }
        _files.AddRange(new[] { config, connections });
        // Any settings the processor reads or writes go to the per-test folder.
        SettingsBase.DefaultFolder = _dir;

        using var processor = new R2D2Processor();
        processor.Init(TestBackend.Create().Backend, out _);
        var label = new ScannerMessageSetting { MessageType = ScannerMessageType.LabelEt };
        var client = new ClientSettings();
        client.Processing.Workplace = "WP2";
        client.ScannerMessageConfiguration.Required = new List<ScannerMessageSetting> { label };
        // The printing event is enabled for every status, result and type, so any finished test
        // matches it.
        client.PrintingEvents.Add(new PrinterEventing { IsEnabled = true, Status = EventingTestStatus.All, Result = EventingTestResult.ALL, Type = EventingTestType.All });
        processor.RegisterClient("c2", client);
        var errors = new List<string>();
        processor.ErrorOccured += (_, e) => errors.Add(e.Message);

        var scan = new ScannerMessage { MessageType = ScannerMessageType.LabelEt, Data = "L123", MessageSettingId = label.Id };
        // The scan runs through Task.Run, off the test thread.
        var answer = await Task.Run(() => processor.HandleScanMessage("c2", scan, "WP2", false));
        // no counter (-1) and no part id: the label is passed on as "Not Found"
        Assert.Equal((ResultCode.OK, "Not Found"), (answer.Result, scan.Data));

        var test = new Test { Workplace = "WP2", Type = TestType.ClipTest, Status = TestStatus.Finished, Result = TestResult.IO, Board = new Board("B2") };
        await Task.Run(() => processor.TestProcessor_TestChangedEvent(new TestChangedEventArgs(test)));
        // Contains allows the list to hold other errors as well.
        Assert.Contains("Function call registerLabelET returned False", errors);
    }
}
