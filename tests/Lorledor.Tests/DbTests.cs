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
        // Hashing gives 32 bytes, the AES-256 key length.
        aes.Key = SHA256.HashData(Encoding.UTF8.GetBytes("XMLCRYPT_KEY_PLACEHOLDER"));
        using var stream = File.Create(file);
        // The IV goes in front of the ciphertext, unencrypted, so the reader can take it from the
        // first block.
        stream.Write(aes.IV);
        // Declared after the stream, so it is disposed first. That writes the final padded block
        // before the file closes.
        using var crypto = new CryptoStream(stream, aes.CreateEncryptor(), CryptoStreamMode.Write);
        crypto.Write(Encoding.UTF8.GetBytes(xml));
    }

    [Fact]
    public void CommandReadsConnectionFileAndReportsUnreachableOracle()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int closedPort = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        // The file has to lie beside the library's assembly, where Command reads it. The finally
        // block removes it again.
        string file = Path.Combine(Path.GetDirectoryName(typeof(Command).Assembly.Location), "Connections.sxml");
        WriteConnections(file, $"<Connections><Connection Name=\"OTHER\"/><Connection Name=\"R2D2\"><Database>127.0.0.1:{closedPort}/XE</Database>" +
            "<Username>r2d2</Username><Password>x</Password></Connection></Connections>");
        try
        {
            // The OTHER entry checks that every connection name is listed in file order, not only
            // the one in use.
            var command = new Command("R2D2", DataBaseType.Oracle, false);
            Assert.Equal(new object[] { "OTHER", "R2D2" }, command.XMLDbConnections.ToArray());

            var parameters = new SPParameters();
            parameters.Add("LABELID", ParameterType.otNumber, 123, System.Data.ParameterDirection.Input);
            // The closed port makes the Oracle connection fail. Execute must report that as an
            // ApplicationException wrapping the OracleException.
            var error = Assert.Throws<ApplicationException>(() => command.Execute("SYSADM.lorledor_r2d2_val_lbl_proc", "RESULT", parameters));
            Assert.IsType<OracleException>(error.InnerException);
        }
        finally
        {
            File.Delete(file);
        }
    }
}
