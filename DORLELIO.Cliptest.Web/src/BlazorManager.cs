using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Hosting;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Web.Data;
using DORLELIO.Library.BlazorComponents.Identity;
using System;
using System.Threading.Tasks;

namespace DORLELIO.Cliptest.Web;

/// <summary>
/// Owns one web host, which Start builds and runs and Stop or Dispose ends.
/// </summary>
public class BlazorManager : IDisposable
{
    /// <summary>The host of the server</summary>
	private IHost Host;

    /// <summary>Indicates if the component is disposed or not</summary>
    private bool _disposed;

    /// <summary>The URLs used by the server</summary>
    public string[] Urls { get; private set; }

    /// <summary>The port of one of the URLs</summary>
    public int Port { get; private set; }

    /// <summary>
    /// Starts the server task
    /// </summary>
    /// <param name="webRoot">The root directory of the application</param>
    /// <param name="webPort">The port number of the server</param>
    public Task Start(string webRoot, int webPort)
    {
        string storageFileName = System.IO.Path.Combine(Constants.ConfigurationFolder, "storage");
        if (!System.IO.File.Exists(storageFileName))
        {
            try
            {
                // An empty file is written only so that the load below has a file to open; a
                // failure is logged, not thrown.
                System.IO.Directory.CreateDirectory(Constants.ConfigurationFolder);
                System.IO.File.WriteAllText(storageFileName, string.Empty);
            }
            catch (Exception e)
            {
                Logger.Log(
                    LogLevels.Error,
                    "Failed to create storage file '" + storageFileName + "'",
                    e,
                    LogDestination.File | LogDestination.Debug);
            }
        }
        // Checked again because the creation above may have failed; loading is then skipped, and
        // the server still starts.
        if (System.IO.File.Exists(storageFileName))
        {
            // A failed load is logged as critical but does not stop the server from starting.
            if (!DORLELIO.Library.BlazorComponents.Identity.EncryptedXmlFile.StaticStorage.Load(System.IO.Path.Combine(Constants.ConfigurationFolder, "storage"), out Exception ex))
            {
                Logger.Log(LogLevels.Fatal, ex, default(LogDestination));
            }
        }

        System.Collections.Generic.List<string> webUrls = new System.Collections.Generic.List<string>();
        // Used whenever webPort is zero or negative.
        int port = 50183;
        if (webPort > 0)
        {
            port = webPort;
        }
        // The "+" host listens on every network interface, not only loopback.
        webUrls.Add($"http://+:{port}");
        Urls = webUrls.ToArray();
        Port = port;
        Host = Microsoft.Extensions.Hosting.Host.CreateDefaultBuilder()
            .ConfigureWebHostDefaults(
                web =>
                {
                    web.UseStartup<Startup>();
                    web.UseUrls(Urls);
                    web.UseWebRoot(webRoot);
                })
            .Build();
        // The returned task runs until the host shuts down.
        return Host.RunAsync();
    }

    /// <summary>
    /// Stops the server task
    /// </summary>
    public void Stop()
    {
        // Does nothing when Start was never called.
        Host?.StopAsync();
    }

    /// <summary>
    /// Releases the unmanaged resources and disposes of the managed resources.
    /// </summary>
    /// <param name="disposing">Determines if the part is disposing, or not</param>
    private void Dispose(bool disposing)
    {
        // Repeated calls do nothing after the first.
        if (_disposed)
        {
            return;
        }

        if (disposing)
        {
            Host?.Dispose();
        }

        _disposed = true;
    }

    /// <summary>
    /// Releases all resources used by this <see cref="BlazorManager"/> instance.
    /// </summary>
    public void Dispose()
    {
        Dispose(disposing: true);
        GC.SuppressFinalize(this);
    }
}
