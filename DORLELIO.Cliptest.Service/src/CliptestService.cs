using System.ServiceProcess;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interfaces;
using DORLELIO.Cliptest.Service.Runtime;

namespace DORLELIO.Cliptest.Service;

/// <summary>
/// The Cliptest Windows service: loads the service configuration (written with defaults on the first start),
/// starts the service runtime and the client endpoints, and stops them again.
/// </summary>
public partial class CliptestService : ServiceBase
{
    private IServiceRuntime _runtime;
    private AppConfigService _config;
    private DORLELIO.Cliptest.Web.BlazorManager _web;

    public CliptestService()
    {
        ServiceName = "DORLELIO.Cliptest.Service";
    }

    protected override void OnStart(string[] args)
    {
        if (!Processor.LoadSettings(out _config, out var error))
            Logger.Log(LogLevels.Error, "Service settings could not be loaded, defaults are used: " + error);

        _runtime = new ServiceRuntime();
        _runtime.BasicConfigurationChanged += Runtime_BasicConfigurationChanged;
        if (!_runtime.Start(_config))
            Logger.Log(LogLevels.Error, "Service runtime did not start");
        StartClientInterface();
    }

    protected override void OnStop()
    {
        StopClientInterface();
        if (_runtime != null)
        {
            _runtime.BasicConfigurationChanged -= Runtime_BasicConfigurationChanged;
            _runtime.Stop("Service stopped");
            _runtime = null;
        }
    }

    /// <summary>
    /// Ports or the client interface switch changed: the endpoints start again with the new configuration.
    /// </summary>
    private void Runtime_BasicConfigurationChanged(object sender, EventArgs e)
    {
        _config = StaticProcessor.GetInstance().AppConfig ?? _config;
        StopClientInterface();
        StartClientInterface();
    }

    private void StartClientInterface()
    {
        if (_config.DisableClientInterface)
        {
            Logger.Log(LogLevels.Info, "Client interface is disabled");
            return;
        }
        Logger.Log(LogLevels.Info, $"Client interface on port {_config.ClientInterfacePort}");
        _web = new DORLELIO.Cliptest.Web.BlazorManager();
        _ = _web.Start(System.IO.Path.Combine(AppContext.BaseDirectory, "wwwroot"), _config.ClientInterfacePort);
    }

    private void StopClientInterface()
    {
        _web?.Stop();
        _web?.Dispose();
        _web = null;
    }
}
