/*
 * Exercises the service configurator's view models without a window. It covers the password gate,
 * saving an edited configuration that the service's AppConfigService then reads back, and eventing
 * links saved and exported together with their provider settings. Each test instance uses its own
 * temp directory as the static SettingsBase.DefaultFolder, so configuration files written by one
 * test are never seen by another. Dispose deletes that directory.
 */
using System.IO;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Configs.ServiceConfigurator;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Service.GUI;
using DORLELIO.Cliptest.Service.GUI.ViewModels;
using DORLELIO.Cliptest.ServiceConfigurator;
using DORLELIO.Library.Settings;
using TimingConfig = DORLELIO.Cliptest.Eventing.TimingFeatureProvider.Configuration.ProviderConfiguration;

namespace Cliptest.Tests;

public sealed class ConfiguratorTests : IDisposable
{
    /// <summary>
    /// CreateTempSubdirectory creates the directory on the spot, so Save and Write can put files
    /// into it straight away.
    /// </summary>
    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

    public ConfiguratorTests() => SettingsBase.DefaultFolder = _folder;

    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public void PasswordGateLoadsTheServiceConfigurationOnlyForTheRightPassword()
    {
        // With authorisation enabled, the gate page is the first page shown.
        using var vm = new ConfiguratorVM(new AppConfigServiceConfigurator { EnableAuthorization = true, Password = "secret" });
        Assert.Same(vm.Authorization, vm.CurrentPage);

        vm.Authorization.PasswordInput = "wrong";
        // A wrong password sets the error text, loads no settings and clears the input, so the
        // next attempt starts from an empty box.
        vm.Authorization.LoadFileCommand.Execute(null);
        Assert.Equal("Wrong password.", vm.Authorization.AuthorizationError);
        Assert.Null(vm.Settings);
        Assert.Equal(string.Empty, vm.Authorization.PasswordInput);

        vm.Authorization.PasswordInput = "secret";
        // The right password resets the error to empty and makes the loaded settings the current
        // page.
        vm.Authorization.LoadFileCommand.Execute(null);
        Assert.Equal(string.Empty, vm.Authorization.AuthorizationError);
        Assert.Same(vm.Settings, vm.CurrentPage);
    }

    [Fact]
    public void NoPasswordKnownKeepsTheGateClosed()
    {
        // Built with null, the gate's load command cannot run, whatever is typed.
        var gate = new AuthorizationPageViewModel(null);
        Assert.False(gate.LoadFileCommand.CanExecute(null));
    }

    [Fact]
    public void EditedConfigurationIsSavedAndReadBackByTheService_KeepingTheKeysTheWindowDoesNotEdit()
    {
        // keys the service (043) reads and that no page of the configurator edits
        new AppConfigService
        {
            // These values are saved before the configurator opens, so the asserts at the end can
            // show that saving keeps keys no page edits.
            ForceClientUnsubscribeDelay = "60000",
            Scanners = new() { new ScannerSetting() },
            ScannerMessageConfiguration = new() { Required = new() { new ScannerMessageSetting() } }
        }.Save();
        // With authorisation disabled, Settings is loaded when the view model is constructed.
        using var vm = new ConfiguratorVM(new AppConfigServiceConfigurator { EnableAuthorization = false });
        var settings = vm.Settings;
        settings.General.WcfTcpPort = 50191;
        settings.General.ClientInterfacePort = 50193;
        settings.General.LogDebug.MinLogLevel = LogLevels.Debug;
        // Backend names, the chosen backend and the production server interfaces fill in
        // asynchronously, so the test waits up to 10 seconds; needing more than one name ensures
        // the next line finds a backend other than DemoBackend.
        Assert.True(SpinWait.SpinUntil(() => settings.BackendConfiguration.BackendNames?.Count > 1 && settings.BackendConfiguration.BackendName != null && settings.ProductionServerDatabase.ProductionServerInterfaces?.Contains("NONE") == true, 10000));
        string backend = settings.BackendConfiguration.BackendNames.First(n => n != "DemoBackend");
        settings.BackendConfiguration.BackendName = backend;
        // Each mapping page is loaded through Update, the same way it is filled from a loaded
        // configuration.
        settings.PrintProcessorMappings.Update(new[] { new PrintProcessorMapping { Name = "Printer", ServiceUri = "http://127.0.0.1:50190", Enabled = true } });
        settings.AddressStampMappings.Update(new[] { new ScannerAddressStampMapping("P", "to", "from") });
        var provider = new FeatureProviderConfiguration { FeatureProviderId = Guid.NewGuid(), InstanceId = Guid.NewGuid(), InstanceName = "Timer" };
        // The link uses the provider's own instance as both event and action provider, so a single
        // configured provider is enough.
        var link = new EventActionLinkConfiguration { EventProviderId = provider.InstanceId, EventId = Guid.NewGuid(), ActionProviderId = provider.InstanceId, ActionId = Guid.NewGuid() };
        settings.EventingConfiguration.Update(new AppConfigService { FeatureProviderConfigurations = { provider }, EventActionLinkConfigurations = { link } });

        vm.SaveConfiguration();

        // AppConfigService.Load reads the file that SaveConfiguration wrote into DefaultFolder.
        var read = AppConfigService.Load();
        Assert.Equal(50191, read.WcfTcpPort);
        Assert.Equal(50193, read.ClientInterfacePort);
        Assert.Equal(LogLevels.Debug, read.LogDebug.MinLogLevel);
        Assert.Equal(backend, read.BackendName);
        Assert.Equal("http://127.0.0.1:50190", Assert.Single(read.PrintProcessorMappings).ServiceUri);
        Assert.Equal("P", Assert.Single(read.ScannerAddressStampMappings).Prefix);
        Assert.Equal("Timer", Assert.Single(read.FeatureProviderConfigurations).InstanceName);
        Assert.Equal(link.ActionId, Assert.Single(read.EventActionLinkConfigurations).ActionId);
        // These three checks cover the keys written in the first step that the configurator does
        // not edit.
        Assert.Equal("60000", read.ForceClientUnsubscribeDelay);
        Assert.Single(read.Scanners);
        Assert.Single(read.ScannerMessageConfiguration.Required);
    }

    [Fact]
    public void EventingLinksOfAnInstalledProviderAreSavedAndExportedWithItsSettings()
    {
        // In order: the provider's instance id, the id of its timer-elapsed event, and the id of
        // its start-timer action.
        Guid timing = Guid.NewGuid(), elapsed = Guid.NewGuid(), start = Guid.NewGuid();
        var timingConfig = new TimingConfig();
        timingConfig.TimerElapsedConfigurations.Add(new() { Id = elapsed, Interval = 4321 });
        timingConfig.StartTimerConfigurations.Add(new() { Id = start });
        // The provider's settings are stored as "<instance id>.settings" in the eventing folder
        // and must exist before the view model reads the provider.
        SettingsBase.Write(timingConfig, Path.Combine(Constants.ProgrammDataCompanyFolder, Constants.ProgrammDataProductFolder, Constants.AppConfigEventingFolder, timing + ".settings"));
        // The Timing provider id tells the view model which kind of provider to build for this
        // instance.
        var provider = new FeatureProviderConfiguration { FeatureProviderId = FeatureProviderIdentifiers.Timing, InstanceId = timing, InstanceName = "Timer" };
        var link = new EventActionLinkConfiguration { EventProviderId = timing, EventId = elapsed, ActionProviderId = timing, ActionId = start };
        using var eventing = new EventingConfigurationViewModel();
        eventing.Update(new AppConfigService { FeatureProviderConfigurations = { provider }, EventActionLinkConfigurations = { link } });
        // The link is resolved to objects: the elapsed event's only action link selects the start
        // action.
        Assert.Equal(start, Assert.Single(eventing.ConfiguredFeatureProviders.Single().Events.Single(e => e.Capability.Id == elapsed).ActionLinks).SelectedAction.Capability.Id);

        var saved = new AppConfigService();
        // Saving into a new AppConfigService shows that the links come from the view model, not
        // from the object passed to Update.
        eventing.Save(saved);
        string file = Path.Combine(_folder, "export.xml");
        // The command takes the target file path as its parameter.
        eventing.ExportCommand.Execute(file);

        Assert.Equal(start, Assert.Single(saved.EventActionLinkConfigurations).ActionId);
        var xml = XDocument.Load(file).ToString();
        // Finding the interval 4321 shows that the export carries the provider's settings file and
        // not only the link.
        Assert.Contains("4321", xml);
        Assert.Contains(elapsed.ToString(), xml);
    }
}
