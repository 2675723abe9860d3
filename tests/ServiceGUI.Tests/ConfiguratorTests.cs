using System.IO;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Configs.ServiceConfigurator;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Service.GUI;
using DORLELIO.Cliptest.Service.GUI.ViewModels;
using DORLELIO.Cliptest.ServiceConfigurator;
using DORLELIO.Library.Settings;

namespace Cliptest.Tests;

[Collection("settings folder")]
public sealed class ConfiguratorTests : IDisposable
{
    private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

    public ConfiguratorTests() => SettingsBase.DefaultFolder = _folder;

    public void Dispose() => Directory.Delete(_folder, true);

    [Fact]
    public void PasswordGateLoadsTheServiceConfigurationOnlyForTheRightPassword()
    {
        using var vm = new ConfiguratorVM(new AppConfigServiceConfigurator { EnableAuthorization = true, Password = "secret" });
        Assert.Same(vm.Authorization, vm.CurrentPage);

        vm.Authorization.PasswordInput = "wrong";
        vm.Authorization.LoadFileCommand.Execute(null);
        Assert.Equal("Wrong password.", vm.Authorization.AuthorizationError);
        Assert.Null(vm.Settings);
        Assert.Equal(string.Empty, vm.Authorization.PasswordInput);

        vm.Authorization.PasswordInput = "secret";
        vm.Authorization.LoadFileCommand.Execute(null);
        Assert.Equal(string.Empty, vm.Authorization.AuthorizationError);
        Assert.Same(vm.Settings, vm.CurrentPage);
    }

    [Fact]
    public void NoPasswordKnownKeepsTheGateClosed()
    {
        var gate = new AuthorizationPageViewModel(null);
        Assert.False(gate.LoadFileCommand.CanExecute(null));
    }

    [Fact]
    public void EditedConfigurationIsSavedAndReadBackByTheService()
    {
        using var vm = new ConfiguratorVM(new AppConfigServiceConfigurator { EnableAuthorization = false });
        var settings = vm.Settings;
        settings.General.WcfTcpPort = 50191;
        settings.General.ClientInterfacePort = 50193;
        settings.General.LogDebug.MinLogLevel = LogLevels.Debug;
        settings.BackendConfiguration.BackendName = "SqlBackend";
        settings.ProductionServerDatabase.Save(new AppConfigService());
        settings.PrintProcessorMappings.Update(new[] { new PrintProcessorMapping { Name = "Printer", ServiceUri = "http://127.0.0.1:50190", Enabled = true } });
        settings.Receivers.Update(new[] { new ReceiverSetting { Name = "R1", ComPort = RS232SettingsBase.GetDefaults(RS232DeviceType.Receiver), Protocol = ReceiverProtocols.TRB10L } });
        settings.AddressStampMappings.Update(new[] { new ScannerAddressStampMapping("P", "to", "from") });
        var provider = new FeatureProviderConfiguration { FeatureProviderId = Guid.NewGuid(), InstanceId = Guid.NewGuid(), InstanceName = "Timer" };
        var link = new EventActionLinkConfiguration { EventProviderId = provider.InstanceId, EventId = Guid.NewGuid(), ActionProviderId = provider.InstanceId, ActionId = Guid.NewGuid() };
        settings.EventingConfiguration.Update(new AppConfigService { FeatureProviderConfigurations = { provider }, EventActionLinkConfigurations = { link } });

        vm.SaveConfiguration();

        var read = AppConfigService.Load();
        Assert.Equal(50191, read.WcfTcpPort);
        Assert.Equal(50193, read.ClientInterfacePort);
        Assert.Equal(LogLevels.Debug, read.LogDebug.MinLogLevel);
        Assert.Equal("SqlBackend", read.BackendName);
        Assert.Equal("http://127.0.0.1:50190", Assert.Single(read.PrintProcessorMappings).ServiceUri);
        Assert.Equal(ReceiverProtocols.TRB10L, Assert.Single(read.Receivers).Protocol);
        Assert.Equal("P", Assert.Single(read.ScannerAddressStampMappings).Prefix);
        Assert.Equal("Timer", Assert.Single(read.FeatureProviderConfigurations).InstanceName);
        Assert.Equal(link.ActionId, Assert.Single(read.EventActionLinkConfigurations).ActionId);
    }

    [Fact]
    public void EventingConfigurationIsExported()
    {
        var provider = new FeatureProviderConfiguration { FeatureProviderId = Guid.NewGuid(), InstanceId = Guid.NewGuid(), InstanceName = "Timer" };
        var link = new EventActionLinkConfiguration { EventProviderId = provider.InstanceId, EventId = Guid.NewGuid(), ActionProviderId = provider.InstanceId, ActionId = Guid.NewGuid() };
        using var eventing = new EventingConfigurationViewModel();
        eventing.Update(new AppConfigService { FeatureProviderConfigurations = { provider }, EventActionLinkConfigurations = { link } });
        string file = Path.Combine(_folder, "export.xml");

        eventing.ExportCommand.Execute(file);

        var xml = XDocument.Load(file).ToString();
        Assert.Contains("Timer", xml);
        Assert.Contains(link.EventId.ToString(), xml);
    }
}
