/*
 * Runs the web interface's Kestrel host on a background task, with listeners chosen from
 * Settings.Configuration. Start creates a cancellation token source, builds the host and runs it
 * with that token. Stop cancels the token and blocks until the host task ends. The three static
 * fields are the state the two methods share, so Start must run before Stop.
 */
using Microsoft.AspNetCore;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Logging;
using DORLELIO.PrintProcessor.Base.Misc;

namespace DORLELIO.PrintProcessor.WebInterface
{
    public static class WebHosting
    {
        private static IWebHostBuilder _webHostBuilder;
        /// <summary>
        /// The token ends RunAsync, and the stored task lets Stop wait for the host to shut down.
        /// </summary>
        private static System.Threading.CancellationTokenSource _cancellationTokenSource;
        private static System.Threading.Tasks.Task _webHostingTask;

        public static void Start()
        {
            // Creating cancellation token
            _cancellationTokenSource = new System.Threading.CancellationTokenSource();

            // The Kestrel options lambda runs when the host is built on the background task, so
            // the settings are read then.
            _webHostBuilder = WebHost.CreateDefaultBuilder()
                .UseKestrel(options =>
                {
                    // HTTP and HTTPS are checked separately, so the host may get both listeners,
                    // one, or neither, each bound to every IPv4 address.
                    if (Settings.Configuration.WebInterfaceHttp)
                    {
                        options.Listen(System.Net.IPAddress.Any, Settings.Configuration.WebInterfaceHttpPort);
                    }

                    if (Settings.Configuration.WebInterfaceHttps)
                    {
                        // A null or empty password selects the UseHttps overload that opens the
                        // certificate file without a password.
                        if (string.IsNullOrEmpty(Settings.Configuration.CertificatePassword))
                        {
                            options.Listen(System.Net.IPAddress.Any, Settings.Configuration.WebInterfaceHttpsPort, listenOptions =>
                            {
                                listenOptions.UseHttps(Settings.Configuration.CertificatePath);
                            });
                        }
                        else
                        {
                            options.Listen(System.Net.IPAddress.Any, Settings.Configuration.WebInterfaceHttpsPort, listenOptions =>
                            {
                                listenOptions.UseHttps(Settings.Configuration.CertificatePath, Settings.Configuration.CertificatePassword);
                            });
                        }
                    }
                })
                .UseKestrel(options => { })
                .UseStartup<Startup>()
                .ConfigureLogging((logging) =>
                {
                    // Removing the default providers leaves only errors, written to debug output.
                    logging.ClearProviders();
                    logging.SetMinimumLevel(Microsoft.Extensions.Logging.LogLevel.Error)
                           .AddDebug();
                });

            // Start the actual hosting where we are not managing tasks manually
            _webHostingTask = System.Threading.Tasks.Task.Run(() => { return _webHostBuilder.Build().RunAsync(_cancellationTokenSource.Token); });
        }

        /// <summary>
        /// Wait rethrows any fault from the host run as an AggregateException.
        /// </summary>
        public static void Stop()
        {
            // Stop the web host from running since we are exiting the process
            _cancellationTokenSource.Cancel();
            _webHostingTask.Wait();  
        }
    }
}
