/*
 * Exercises the configurator's view models against the static Configuration. On the local path,
 * each page is loaded from the configuration and saved to the configuration file. On the remote
 * path, settings go over HTTP to an in-test listener that mimics the service's configuration
 * endpoint. WebInterface answers every request with Configuration.ToJson wrapped in a Result, and
 * it applies a POSTed ConfigModel through Configuration.FromJson, so a remote save lands in the
 * same static Configuration the test then reads. MainViewModel.LoadRemote needs a
 * RemoteSettingsViewModel whose remotesettings was filled by ConnectCommand or set directly.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using DORLELIO.PrintProcessor.Base.DataTypes.Enums;
using DORLELIO.PrintProcessor.Base.DataTypes.Settings;
using DORLELIO.PrintProcessor.Base.DataTypes.Web;
using DORLELIO.PrintProcessor.Configurator.ViewModels;
using DORLELIO.PrintProcessor.Configurator.ViewModels.RemoteSettings;
using Newtonsoft.Json;
using Configuration = DORLELIO.PrintProcessor.Base.Misc.Settings.Configuration;

namespace Cliptest.Tests
{
    public class ConfiguratorTests : IDisposable
    {
        /// <summary>
        /// Deleting the file that SaveCommand writes keeps later tests from loading these settings.
        /// File.Delete does nothing when the file is missing.
        /// </summary>
        public void Dispose() => File.Delete(Configuration.ConfigurationFile);

        [Fact]
        public void EachPage_IsLoadedFromAndSavedToTheLocalConfiguration()
        {
            // The values are set before the view model is built, and the assert below checks that
            // each page (Settings, Output, Network, Rfid) picked up its own value.
            Configuration.PrintProcessorName = "Line 1";
            Configuration.SaveDocumentsToDiskAsPdf = true;
            Configuration.WebInterfaceHttpPort = 5080;
            Configuration.RfidGenerateFromFile = true;
            var vm = new MainViewModel();
            Assert.Equal(("Line 1", true, 5080, true), (vm.Settings.PrintProcessorName, vm.Output.SaveDocumentsToDiskAsPdf, vm.Network.WebInterfaceHttpPort, vm.Rfid.RfidGenerateFromFile));

            vm.Settings.PrintProcessorName = "Line 2";
            vm.Settings.NLogLogPriority = LogLevels.Warn;
            vm.Settings.LicenseData = "licence";
            vm.Settings.DbConnectionString = "Data Source=127.0.0.1;Initial Catalog=PP";
            vm.Output.SaveDocumentsToDiskAsPdf = false;
            vm.Network.WebInterfaceHttpPort = 6080;
            vm.Rfid.RfidGenerateFromFile = false;
            // Saving writes every page's values to the configuration file. The file is then read
            // back as ConfigModel JSON to check each edited field, one per page plus the Settings
            // page's extra fields.
            vm.SaveCommand.Execute(null);

            Assert.Equal("The settings were saved.", vm.StatusMessage);
            var saved = JsonConvert.DeserializeObject<ConfigModel>(File.ReadAllText(Configuration.ConfigurationFile));
            Assert.Equal(("Line 2", LogLevels.Warn, "licence", "Data Source=127.0.0.1;Initial Catalog=PP", false, 6080, false),
                (saved.PrintProcessorName, saved.NLogLogPriority, saved.LicenseData, saved.DbConnectionString, saved.SaveDocumentsToDiskAsPdf, saved.WebInterfaceHttpPort, saved.RfidGenerateFromFile));
        }

        [Fact]
        public async Task RemoteSettings_AreFetchedAndSavedThroughTheWebInterface()
        {
            Configuration.PrintProcessorName = "Remote line";
            using var service = new WebInterface();
            // The port is the one the in-test listener was started on; ConnectCommand fetches the
            // settings into remotesettings.
            var remote = new RemoteSettingsViewModel { ServerName = "127.0.0.1", Port = service.Port };
            // closing the dialog (a RadWindow) then fails here, where WPF does not run
            remote.ConnectCommand.Execute(null);
            // The name set above reaches the view model only through Configuration.ToJson in
            // Serve.
            Assert.Equal("Remote line", remote.remotesettings.PrintProcessorName);

            var vm = new MainViewModel();
            // After LoadRemote, the save is checked as a POST to the listener instead of a write
            // to the local file.
            vm.LoadRemote(remote);
            vm.Network.WcfHostPort = 9999;
            vm.SaveCommand.Execute(null);

            Assert.Equal("The settings were saved.", vm.StatusMessage);
            // Posted completes with the path of the first POST that Serve receives.
            Assert.Equal("/Configuration/SetConfiguration", await service.Posted.Task);
            // 9999 reaches the static Configuration only through FromJson in Serve, which shows
            // the posted body carried the edited port.
            Assert.Equal(9999, Configuration.WcfHostPort);
        }

        [Fact]
        public void RemoteErrors_AreShown()
        {
            // FreePort's listener is already stopped, so nothing answers on this port and the
            // connect fails.
            var remote = new RemoteSettingsViewModel { ServerName = "127.0.0.1", Port = WebInterface.FreePort() };
            remote.ConnectCommand.Execute(null);
            // A failed connect leaves remotesettings null and sets a non-empty ErrorMessage.
            Assert.Null(remote.remotesettings);
            Assert.False(string.IsNullOrEmpty(remote.ErrorMessage));

            // With Refuse set, Serve answers every POST with status 400.
            using var service = new WebInterface { Refuse = true };
            remote.Port = service.Port;
            // remotesettings is set directly instead of connecting, so LoadRemote has settings to
            // post to the refusing listener.
            remote.remotesettings = new ConfigModel();
            var vm = new MainViewModel();
            vm.LoadRemote(remote);
            vm.SaveCommand.Execute(null);
            // The HTTP status 400 ends up in the save's status message.
            Assert.Contains("400", vm.StatusMessage);
        }

        /// <summary>Answers on 127.0.0.1 as 062's ConfigurationController does, from and into 058's Configuration.</summary>
        private sealed class WebInterface : IDisposable
        {
            private readonly HttpListener _listener = new HttpListener();
            /// <summary>
            /// Field initializers run before the constructor, so the port is chosen before the
            /// prefix below uses it.
            /// </summary>
            public readonly int Port = FreePort();
            /// <summary>
            /// TrySetResult keeps only the first POST's path; later POSTs are ignored.
            /// </summary>
            public readonly TaskCompletionSource<string> Posted = new TaskCompletionSource<string>();
            /// <summary>
            /// Read by Serve on its own task for each POST, so a test can switch it after
            /// construction.
            /// </summary>
            public bool Refuse;

            public WebInterface()
            {
                // HttpListener prefixes must end with a slash; this one accepts every path on the
                // port.
                _listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
                _listener.Start();
                // Serve runs on the thread pool and keeps answering until Dispose closes the
                // listener.
                Task.Run(Serve);
            }

            /// <summary>
            /// Binding to port 0 makes the operating system choose an unused port. Stopping the
            /// listener releases that port, so it is free for the caller's listener but not
            /// reserved.
            /// </summary>
            public static int FreePort()
            {
                var socket = new TcpListener(IPAddress.Loopback, 0);
                socket.Start();
                var port = ((IPEndPoint)socket.LocalEndpoint).Port;
                socket.Stop();
                return port;
            }

            private async Task Serve()
            {
                while (_listener.IsListening)
                {
                    // Closing the listener in Dispose makes this await throw, which ends the loop.
                    var context = await _listener.GetContextAsync();
                    // Every reply carries the current Configuration as JSON with Error 0; a POST
                    // replaces Data with the success text.
                    var result = new Result { Error = 0, Data = Configuration.ToJson() };
                    if (context.Request.HttpMethod == "POST")
                    {
                        var body = new StreamReader(context.Request.InputStream).ReadToEnd();
                        // Refuse short-circuits the check, so a refused body is never applied.
                        // Otherwise the body is deserialized and applied, and FromJson returning
                        // false also gives status 400.
                        if (Refuse || !Configuration.FromJson(JsonConvert.DeserializeObject<ConfigModel>(body)))
                            context.Response.StatusCode = 400;
                        // The same text is sent even with status 400, so only the status code
                        // tells the client that the settings were refused.
                        result.Data = "Settings could be written successfully";
                        Posted.TrySetResult(context.Request.Url.AbsolutePath);
                    }
                    // Disposing the writer closes the response's output stream, which sends the
                    // reply.
                    using (var writer = new StreamWriter(context.Response.OutputStream))
                        writer.Write(JsonConvert.SerializeObject(result));
                }
            }

            public void Dispose() => _listener.Close();
        }
    }
}
