/*
 * Tests that Command takes its database connections from an AES-encrypted Connections.sxml written
 * beside its assembly. One test points a named Oracle connection at a closed loopback port and
 * expects the failure as an ApplicationException wrapping an OracleException. The other runs a
 * stored procedure with a blob parameter on a SqlServerStandIn database and reads the row back.
 * Each test deletes the file in a finally block.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using LORLEDOR.Db;
using LORLEDOR.Db.Collections;
using Oracle.ManagedDataAccess.Client;

namespace Cliptest.Tests;

public class DbTests
{
    // Connections.sxml as XMLCrypt reads it: IV, then AES-256-CBC under SHA-256 of the key.
    private static void WriteConnections(string file, string xml)
    {
        using var aes = Aes.Create();
        aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes("XMLCRYPT_KEY_PLACEHOLDER"));
        using var stream = File.Create(file);
        // The IV goes out unencrypted ahead of the ciphertext so a reader can take it from the
        // start of the file.
        stream.Write(aes.IV);
        // Using declarations dispose in reverse order, so the CryptoStream flushes its final
        // padded block before the file stream closes.
        using var crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write);
        crypto.Write(Encoding.UTF8.GetBytes(xml));
    }

    [Fact]
    public void CommandReadsConnectionFileAndReportsUnreachableOracle()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // The port is released again, so a connection to it is refused.
        int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        string file = Path.Combine(Path.GetDirectoryName(typeof(Command).Assembly.Location), "Connections.sxml");
        WriteConnections(file, $"<Connections><Connection Name=\"OTHER\"/><Connection Name=\"R2D2\"><Database>127.0.0.1:{closedPort}/XE</Database>" +
            "<Username>r2d2</Username><Password>x</Password></Connection></Connections>");
        try
        {
            var command = new Command("R2D2", DataBaseType.Oracle, false);
            // Every connection name in the file is listed in file order, including one with no
            // details.
            Assert.Equal(new object[] { "OTHER", "R2D2" }, command.XMLDbConnections.ToArray());

            var parameters = new SPParameters();
            parameters.Add("LABELID", ParameterType.otNumber, 123, System.Data.ParameterDirection.Input);
            // Opening the connection fails, and Execute reports it as an ApplicationException
            // carrying the driver's OracleException.
            var error = Assert.Throws<ApplicationException>(() => command.Execute("SYSADM.lorledor_r2d2_val_lbl_proc", "RESULT", parameters));
            Assert.IsType<OracleException>(error.InnerException);
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void BlobParameterIsWrittenThroughTheSqlProvider()
    {
        string script = Path.GetTempFileName();
        // The setup script separates its batches with GO lines: a schema, a table with a varbinary
        // column, and a procedure that inserts into it.
        File.WriteAllText(script, "CREATE SCHEMA [LBL];\nGO\nCREATE TABLE [LBL].[Label] ([ID] int NOT NULL, [Data] varbinary(max) NULL);\nGO\n" +
            "CREATE PROCEDURE [LBL].[Label_write] @DATA varbinary(max), @ID int AS BEGIN INSERT INTO [LBL].[Label] ([ID], [Data]) VALUES (@ID, @DATA); END\nGO\n");
        string file = Path.Combine(Path.GetDirectoryName(typeof(Command).Assembly.Location), "Connections.sxml");
        using (var server = new SqlServerStandIn("Labels=" + script))
        {
            WriteConnections(file, $"<Connections><Connection Name=\"LABELS\"><Server>127.0.0.1,{server.Port}</Server><Database>Labels</Database>" +
                $"<Username>sa</Username><Password>{SqlServerStandIn.Password}</Password></Connection></Connections>");
            try
            {
                var command = new Command("LABELS", DataBaseType.SQL, false);
                var parameters = new SPParameters();
                parameters.Add("ID", ParameterType.Int32, 7, System.Data.ParameterDirection.Input);
                parameters.Add("DATA", ParameterType.Blob, new byte[] { 1, 2, 3 }, System.Data.ParameterDirection.Input);
                command.ExecuteNQ("LBL.Label_write", parameters);
                // The row for ID 7 is read back with @p0 bound to 7; its first column must equal
                // the bytes passed as DATA.
                Assert.Equal(new byte[] { 1, 2, 3 }, server.Query("Labels", "SELECT [Data] FROM [LBL].[Label] WHERE [ID] = @p0", 7).Single()[0]);
            }
            finally
            {
                File.Delete(file);
                File.Delete(script);
            }
        }
    }
}
