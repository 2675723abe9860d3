/*
 * Runs a Windows service that sets up logging on start. It can open a WCF net.tcp host with
 * discovery and optional HTTP metadata, start the web interface, and make sure the template and
 * temp folders exist. Unless standalone mode is set, it then starts license checking and a
 * database poll timer. Each poll re-reads the jobs for this processor that fall inside a
 * configured age window, drops the ids it has already seen, and gives each new job to a
 * per-printer-name Printer object. License events start or cancel a one-shot demo timer whose
 * expiry stops polling, and a configuration restart request runs ServiceStop and then ServiceStart
 * on the same instance.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceModel.Discovery;
using System.ServiceProcess;
using System.Timers;
using System.Xml.Linq;
using DORLELIO.PrintProcessor.Base.Data;
using DORLELIO.PrintProcessor.Base.DataTypes.Entities;
using DORLELIO.PrintProcessor.Base.DataTypes.Enums;
using DORLELIO.PrintProcessor.Base.Events;
using DORLELIO.PrintProcessor.Base.Misc;
using DORLELIO.PrintProcessor.Service.Misc;
using DORLELIO.PrintProcessor.Service.WCF;
using DORLELIO.PrintProcessor.WebInterface;
using DatabaseContext = DORLELIO.PrintProcessor.Base.Misc.DatabaseContext;
using DatabaseContexts = DORLELIO.PrintProcessor.Base.DataTypes.Enums.DatabaseContext;

namespace DORLELIO.PrintProcessor.Service
{
    public class PrintProcessorServiceClass : ServiceBase
    {
        private ServiceHost _serviceHost;
        /// <summary>
        /// Counts host faults since the last successful StartHost, which resets it to 0.
        /// ServiceHostOnFaulted stops restarting once the count exceeds 5.
        /// </summary>
        private int _faultedCounter;
        /// <summary>
        /// Holds the one-shot demo countdown, which is null whenever demo mode is off.
        /// StartDemoMode and StopDemoMode are the only places that replace it.
        /// </summary>
        private Timer _timDemo;
        /// <summary>
        /// Holds the one-shot poll timer. It is null before StartPollMode and after StopPollMode,
        /// and each tick restarts it in its finally block.
        /// </summary>
        private Timer _timPoll;
        /// <summary>
        /// Becomes 120 * 60000 = 7,200,000 ms when the demo timer is built.
        /// </summary>
        private const int DemoTimeInMinutes = 120;
        /// <summary>
        /// Both paths are read once at construction, so a restart through RequestRestartEvent keeps
        /// using the same folders.
        /// </summary>
        private readonly string _templatePath = Settings.Configuration.PrintProcessorTemplatePath;
        private readonly string _tempPath = Settings.Configuration.PrintProcessorTempPath;
        /// <summary>
        /// Holds one Printer per distinct printer name seen in polled jobs. Entries are added in
        /// TimPoll_Elapsed and are not removed anywhere in this class.
        /// </summary>
        private readonly List<Printer> _printer = new List<Printer>();
        /// <summary>
        /// Holds the jobs already handed to printers. Each poll re-reads every job inside the time
        /// window, so this list is what stops a job being dispatched twice. It is pruned by age at
        /// the end of each tick.
        /// </summary>
        private List<PrintData> _knownPrintJobs = new List<PrintData>();
        private LicenseManager _licenseManager;
        private System.ComponentModel.IContainer components;

        public PrintProcessorServiceClass()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Replaces any existing license manager, unsubscribing it before disposing it so the old
        /// instance cannot call back into this class, and then validates the license. Any exception
        /// here falls back to demo mode.
        /// </summary>
        private void StartLicenseManager()
        {
            try
            {
                if (_licenseManager != null)
                {
                    _licenseManager.LicenseChanged -= _licenseManager_LicenseChanged;
                    _licenseManager.Dispose();
                    _licenseManager = null;
                }

                _licenseManager = new LicenseManager(Settings.Configuration.LicenseData, true);
                _licenseManager.LicenseChanged += _licenseManager_LicenseChanged;
                // ValidateLicense catches and logs its own exceptions, so a validation failure
                // does not reach the catch below and does not start demo mode by itself.
                ValidateLicense();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, "Start LicenseManager failed.", ex);
                StartDemoMode();
            }
        }

        private void ValidateLicense()
        {
            try
            {
                Logger.Log(LogLevels.Debug, "License validation started.");
                _licenseManager.CheckLicense();
                Logger.Log(LogLevels.Debug, "License validation completed.");
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, "License could not be validated.", ex);
            }
        }

        /// <summary>
        /// Maps a license state change onto the demo timer: a licensed state cancels the countdown,
        /// and any other state starts it.
        /// </summary>
        private void _licenseManager_LicenseChanged(object sender, LicenseChangedEventArgs e)
        {
            try
            {
                if (e.IsServiceLicensed)
                {
                    StopDemoMode();
                }
                else
                {
                    Logger.Log(LogLevels.Warn, "License is not valid or there was a problem during the checking the license.");
                    // StartDemoMode stops any running countdown first, so repeated unlicensed
                    // events restart the 120-minute countdown instead of stacking timers.
                    StartDemoMode();
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        private void StartDemoMode()
        {
            try
            {
                // Stopping first guarantees that at most one demo timer exists at a time.
                StopDemoMode();
                Logger.Log(LogLevels.Warn, $"Demo mode is started. DORLELIO.PrintProcessor.Service is shutting down in {DemoTimeInMinutes} Minutes");
                _timDemo = new Timer(DemoTimeInMinutes * 60000); // 60000 = 60 sec
                _timDemo.Elapsed += _timDemo_Elapsed;
                // The timer fires only once, so expiry runs a single time per demo start.
                _timDemo.AutoReset = false;
                _timDemo.Start();
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, "Start demo mode failed", ex);
            }
        }

        private void StopDemoMode()
        {
            try
            {
                if (_timDemo == null) return;
                _timDemo.Stop();
                _timDemo.Dispose();
                _timDemo = null;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex.Message);
            }
        }

        /// <summary>
        /// Expiry stops only the poll timer. The WCF host, the web interface and the license
        /// manager keep running.
        /// </summary>
        private void _timDemo_Elapsed(object sender, ElapsedEventArgs e)
        {
            Logger.Log(LogLevels.Warn, "Demo mode expired. DORLELIO.PrintProcessor.Service is stopping DBConnection");
            _timPoll.Stop();
        }

        protected override void OnStart(string[] args)
        {
            // The subscription is made before the first start, so later configuration restart
            // requests go through ServiceStop and ServiceStart.
            Settings.Configuration.RequestRestartEvent += Configuration_RequestRestartEvent;
            ServiceStart();
        }

        /// <summary>
        /// Performs a full stop and start on the same instance. StartLicenseManager disposes the
        /// previous manager, so the restart does not leave two managers subscribed.
        /// </summary>
        private void Configuration_RequestRestartEvent(object sender, EventArgs e)
        {
            ServiceStop();
            ServiceStart();
        }
        
        /// <summary>
        /// OnStop only logs. Hosts and timers are not torn down here.
        /// </summary>
        protected override void OnStop()
        {
            Logger.Log(LogLevels.Debug, "Stopped service.");
        }

        private void StartWebInterface()
        {
            try
            {
                // Both ports are logged whichever of HTTP or HTTPS is actually enabled.
                Logger.Log(LogLevels.Info, $"Try to start WebInterface on port [{Settings.Configuration.WebInterfaceHttpPort}] eg. [{Settings.Configuration.WebInterfaceHttpsPort}]");
                WebHosting.Start();
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, "Error on start WebInterface", e);
            }
        }

        private void StopWebInterface()
        {
            try
            {
                Logger.Log(LogLevels.Info, "Try to stop WebInterface");
                WebHosting.Stop();
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, "Error on stop WebInterface", e);
            }
        }

        private void StartHost()
        {
            try
            {
                // Sets a 100 * 1024 * 1024 = 104,857,600 byte message limit and an unlimited
                // receive timeout, so idle client channels are not closed by the binding, and
                // turns off transport and message security.
                var netTcpBinding = new NetTcpBinding
                {
                    MaxReceivedMessageSize = 100 * 1024 * 1024, //100 MB
                    ReceiveTimeout = TimeSpan.MaxValue,
                    Security = { Mode = SecurityMode.None }
                };
                if (netTcpBinding.ReliableSession != null) // null under Mono
                {
                    netTcpBinding.ReliableSession.Enabled = false;
                    netTcpBinding.ReliableSession.InactivityTimeout = TimeSpan.MaxValue;
                }

                // Uses the machine name and the configured port as the base address. The IClient
                // endpoint is added with an empty relative address, so it listens directly at this
                // base.
                var uriAddress = new Uri($"net.tcp://{Environment.MachineName}:{Settings.Configuration.WcfHostPort}");
                var baseAddressesList = new List<Uri> {uriAddress};

                // Adds an HTTP base address only when MEX is enabled, because HttpGetEnabled and
                // the relative "mex" endpoint below need an http base to resolve against.
                if (Settings.Configuration.WcfMexUse)
                {
                    var uriMexAddress = new Uri($"http://{Environment.MachineName}:{Settings.Configuration.WcfMexPort}");
                    baseAddressesList.Add(uriMexAddress);
                }

                // Detaches the fault handler from the host being replaced, so a fault of the
                // discarded host cannot trigger a restart of the new one.
                if (_serviceHost != null)
                    _serviceHost.Faulted -= ServiceHostOnFaulted;
                _serviceHost = new ServiceHost(typeof(WCFPrintProcessorServiceClass), baseAddressesList.ToArray());
                var ep = _serviceHost.AddServiceEndpoint(typeof(IClient), netTcpBinding, string.Empty);

                // Attaches the assembly version and a description as discovery extensions, so
                // clients that find the service through discovery can read them from the discovery
                // metadata.
                var epDiscoveryBehavior = new EndpointDiscoveryBehavior();
                epDiscoveryBehavior.Extensions.Add(new XElement("Version",
                    typeof(PrintProcessorServiceClass).Assembly.GetName().Version.ToString()));
                epDiscoveryBehavior.Extensions.Add(new XElement("Description",
                    "DORLELIO.PrintProcessor.Service"));
                ep.Behaviors.Add(epDiscoveryBehavior);

                if (Settings.Configuration.WcfMexUse)
                {
                    var smb = new ServiceMetadataBehavior { HttpGetEnabled = true };
                    // Add MEX endpoint
                    _serviceHost.Description.Behaviors.Add(smb);
                    // The metadata exchange endpoint resolves to the http base address plus
                    // "/mex".
                    _serviceHost.AddServiceEndpoint("IMetadataExchange", MetadataExchangeBindings.CreateMexHttpBinding(), "mex");
                }

                if (Type.GetType("Mono.Runtime") == null) // Mono's UDP discovery fails its own announcement and the host with it
                {
                    // The announcement endpoint sends online and offline announcements over UDP,
                    // and the UdpDiscoveryEndpoint lets the service answer discovery probes.
                    var discoveryBehavior = new ServiceDiscoveryBehavior();
                    discoveryBehavior.AnnouncementEndpoints.Add(new UdpAnnouncementEndpoint());
                    _serviceHost.Description.Behaviors.Add(discoveryBehavior);
                    _serviceHost.Description.Endpoints.Add(new UdpDiscoveryEndpoint());
                }

                _serviceHost.Open();
                // The fault handler is attached only after Open succeeds, so a failure inside Open
                // goes to the catch below instead of the restart logic.
                _serviceHost.Faulted += ServiceHostOnFaulted;
                foreach (var endpoint in _serviceHost.Description.Endpoints)
                {
                    Logger.Log(LogLevels.Verbose, $"{ServiceName} has Endpoint at {endpoint.ListenUri} with contract {endpoint.Contract.Name}");
                }
                Logger.Log(LogLevels.Info, "WCF Host Started.");
                // The fault counter is reset only after a complete, successful open.
                _faultedCounter = 0;
            }
            catch (Exception e)
            {
                // Turns MEX off in the shared configuration and retries once. With WcfMexUse now
                // false, a second failure takes the else branch, so the recursion ends. The change
                // persists for later restarts in this process.
                if (Settings.Configuration.WcfMexUse)
                {
                    Logger.Log(LogLevels.Error, $"Error on WCF Host start. Try to start without http binding. Exception [{e}]");
                    Settings.Configuration.WcfMexUse = false;
                    StartHost();
                }
                else
                {
                    Logger.Log(LogLevels.Error, $"Error on WCF Host start. Exception [{e}]");
                }
            }
        }

        /// <summary>
        /// Stops the faulted host, counts the fault and opens a fresh host. The counter limit
        /// measures faults since the last successful open, because a successful StartHost resets
        /// it.
        /// </summary>
        private void ServiceHostOnFaulted(object sender, EventArgs e)
        {
            try
            {
                Logger.Log(LogLevels.Error, $"Service WCF Host Faulted. Trying to restart it. {e}");
                StopHost();
                _faultedCounter++;

                if (_faultedCounter > 5)
                {
                    Logger.Log(LogLevels.Error, $"Service WCF Host Faulted 5 times. Restart impossible. {e}");
                    return;
                }

                StartHost();
                Logger.Log(LogLevels.Info, "Service WCF Host Faulted. Restart was successful.");
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, $"Error on WCF Host start {ex}");
            }
        }

        /// <summary>
        /// Detaches the fault handler before closing so shutting down cannot re-enter
        /// ServiceHostOnFaulted. It allows up to 5 seconds for a graceful close, aborts on any
        /// exception, and always clears the field afterwards.
        /// </summary>
        private void StopHost()
        {
            if (_serviceHost == null)
                return;

            try
            {
                _serviceHost.Faulted -= ServiceHostOnFaulted;
                _serviceHost.Close(TimeSpan.FromSeconds(5));
            }
            catch
            {
                _serviceHost.Abort();
            }

            Logger.Log(LogLevels.Info, "Service WCF Host Stopped");
            _serviceHost = null;
        }

        /// <summary>
        /// Logging is configured first so every later step logs to the configured path and level.
        /// Folders are checked before polling begins. In standalone mode the method returns before
        /// printer setup, licensing and polling, leaving only the host and the web interface
        /// running.
        /// </summary>
        public void ServiceStart()
        {
            Logger.SetLogPath(Settings.Configuration.NLogLogPath);
            Logger.SetLogLevel(Settings.Configuration.NLogLogPriority);

            Logger.Log(LogLevels.Info, "Startup of DORLELIO.PrintProcessor.Service [" + Assembly.GetExecutingAssembly().GetName().Version + "]");

            if (Settings.Configuration.WcfHost)
                StartHost();

            if (Settings.Configuration.WebInterfaceHttp || Settings.Configuration.WebInterfaceHttps)
            {
                StartWebInterface();
            }

            CheckTemplateFolder();
            CheckTempFolder();

            if (Settings.Configuration.PrintProcessorStandaloneMode)
            {
                return;
            }

            // add printer due polling reasons
            DatabaseHandler.AddPrinter();
            
            StartLicenseManager();
            StartPollMode();
        }

        /// <summary>
        /// Stops the parts that the current settings enable. StopPollMode tolerates a null timer.
        /// The license manager and the demo timer are not stopped here.
        /// </summary>
        public void ServiceStop()
        {
            if (Settings.Configuration.WcfHost)
            {
                StopHost();
            }

            if (Settings.Configuration.WebInterfaceHttp || Settings.Configuration.WebInterfaceHttps)
            {
                StopWebInterface();
            }

            StopPollMode();
        }

        private void StartPollMode()
        {
            Logger.Log(LogLevels.Info, $"Initialise poll mode with poll cycle {Settings.Configuration.PrintProcessorPollCycleInSec} seconds");
            // Converts seconds to milliseconds, so a 30 s cycle gives 30,000 ms. Because AutoReset
            // is false and the timer is restarted in the tick's finally block, ticks never overlap
            // and each interval is measured from the end of the previous tick.
            _timPoll = new Timer
            {
                Interval = Settings.Configuration.PrintProcessorPollCycleInSec * 1000, // 60000 = 60 sec
                AutoReset = false
            };
            _timPoll.Elapsed += TimPoll_Elapsed;
            _timPoll.Start();
        }

        private void StopPollMode()
        {
            try
            {
                if (_timPoll == null) return;
                _timPoll.Stop();
                _timPoll.Dispose();
                _timPoll = null;
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex.Message);
            }

            Logger.Log(LogLevels.Info, $"Stop poll mode with poll cycle {Settings.Configuration.PrintProcessorPollCycleInSec} seconds");
        }

        /// <summary>
        /// Collects jobs from whichever database context is active. If neither context matches,
        /// entries stays empty and only the pruning step runs.
        /// </summary>
        private void TimPoll_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                Logger.Log(LogLevels.Debug, "Poll timer fired. Check for new entries in DB.");
                List<PrintData> entries = new List<PrintData>();
                if (DatabaseContext.Context == DatabaseContexts.DORLELIO_PrintProcessor_1)
                {                    
                    using (var context = new DORLELIO_PrintProcessor_1Context(Settings.Configuration.DbConnectionString))
                    {
                        // Sets the cutoff for new jobs. For example, with a 10-minute window at
                        // 12:00, only jobs created after 11:50 are read.
                        DateTime date = DateTime.Now.AddMinutes(-Settings.Configuration.PrintJobSkipOlderThanXMin);
                        // ToList runs the time and processor filter in the database. The
                        // projection to PrintData and the exclusion of known ids then happen in
                        // memory.
                        entries = context.Job_1.Where(c => c.Created > date && c.ProcessorName == Settings.Configuration.PrintProcessorName).ToList()
                            .Select(c => new PrintData(c.Id, c.Data, c.Created))
                            .Where(item => _knownPrintJobs.All(x => x.Id != item.Id))
                            .ToList();
                    }
                }

                if (DatabaseContext.Context == DatabaseContexts.COM_PRT)
                {
                    using (var context = new COM_PRTContext(Settings.Configuration.DbConnectionString))
                    {
                        DateTime date = DateTime.Now.AddMinutes(-Settings.Configuration.PrintJobSkipOlderThanXMin);
                        // Applies the same window and in-memory dedupe as the other branch, using
                        // this schema's column names.
                        entries = context.PrintJob.Where(c => c.CreateTime > date && c.PrintProcessor == Settings.Configuration.PrintProcessorName).ToList()
                            .Select(c => new PrintData(c.ID, c.XML, c.CreateTime))
                            .Where(item => _knownPrintJobs.All(x => x.Id != item.Id))
                            .ToList();
                    }
                }

                Logger.Log(LogLevels.Debug, $"Found {entries.Count} entries to process");
                if (entries.Count > 0)
                {
                    // Known jobs are recorded before dispatch, so a job is not picked up again
                    // even if handing it to a printer throws.
                    _knownPrintJobs.AddRange(entries);
                    Logger.Log(LogLevels.Debug, $"Elements from _knownPrintJobs [{_knownPrintJobs.Count} after adding elements]");
                    foreach (var item in entries)
                    {
                        // Groups jobs by printer name: the first job for a name creates its
                        // Printer, and later jobs with that name are appended to the same object.
                        var result = _printer.FirstOrDefault(i => i.Name == item.PrinterName);
                        if (result == null) _printer.Add(new Printer(item.PrinterName, item));
                        else result.AddPrintData(item);
                    }
                }
                else
                {
                    Logger.Log(LogLevels.Debug, $"No matching database entries found in this cycle");
                }

                // Once a job is older than the window, the database query can no longer return it,
                // so its id is not needed for deduplication. Pruning uses the same
                // PrintJobSkipOlderThanXMin setting as the query.
                _knownPrintJobs.RemoveAll(item => item.Created < DateTime.Now.AddMinutes(-Settings.Configuration.PrintJobSkipOlderThanXMin));
                Logger.Log(LogLevels.Debug, $"Elements from _knownPrintJobs [{_knownPrintJobs.Count()}] after removing by time [{Settings.Configuration.PrintJobSkipOlderThanXMin} min]");
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, "Exception during poll mode", ex);
            }
            finally
            {
                // Rescheduling in finally keeps polling alive after a failed cycle.
                _timPoll.Start();
            }
        }

        /// <summary>
        /// Creates the template folder if it is missing. If creation throws, the service is asked
        /// to stop, and this method then returns normally.
        /// </summary>
        private void CheckTemplateFolder()
        {
            if (Directory.Exists(_templatePath))
            {
                Logger.Log(LogLevels.Debug, "Folder for templates " + _templatePath + " exists and will be used.");
            }
            else
            {
                Logger.Log(LogLevels.Info, "Folder for templates " + _templatePath + " not found. Try to create folder.");
                try
                {
                    Directory.CreateDirectory(_templatePath);
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Error, "Folder for templates " + _templatePath + " could not create. Stop Service", ex);
                    Stop();
                }
            }
        }

        /// <summary>
        /// Follows the same create-or-stop logic for the temporary files folder.
        /// </summary>
        private void CheckTempFolder()
        {
            if (Directory.Exists(_tempPath))
            {
                Logger.Log(LogLevels.Debug, "Folder for temp files " + _tempPath + " exists and will be used.");
            }
            else
            {
                Logger.Log(LogLevels.Debug, "Folder for temporary files " + _tempPath + " not found. Try to create folder.");
                try
                {
                    Directory.CreateDirectory(_tempPath);
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Error, "Folder for temporary files " + _tempPath + " could not create. Stop Service", ex);
                    Stop();
                }
            }
        }

        /// <summary>
        /// Disposes the designer container and the WCF host when called with disposing set to true.
        /// The timers and the license manager are not disposed here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            if (disposing && (_serviceHost != null))
            {
                ((IDisposable)_serviceHost).Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ServiceName = "DORLELIOPrintProcessorService";
        }
    }
}
