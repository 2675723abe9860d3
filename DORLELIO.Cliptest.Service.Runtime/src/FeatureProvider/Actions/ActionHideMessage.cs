/*
 * An event action that asks the shared StaticProcessor to hide the message for the workplace in
 * its HideMessageConfiguration, and lets that configuration be edited and saved.
 * ConfigurationControl lazily builds a view model and view around the current configuration.
 * SaveSettings then takes the view model's result, or the unchanged configuration if the control
 * was never opened, and swaps it in for this action's entry, matched by Id, in the provider
 * configuration.
 */
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.ProviderConfiguration;
using System;
using System.Linq;
using System.Windows.Controls;
using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration;
using DORLELIO.Library.Settings;
namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Actions {
  public class ActionHideMessage : ActionBase {
      public ActionHideMessage(Guid instanceId, string instanceName, string providerName, HideMessageConfiguration configuration, Guid id, string name)
          : base(instanceId, instanceName, providerName, id, name) => _configuration = configuration;

    private const string ACTION_NAME = "Hide Message";

    public override bool AllowDuplication => true;
    public override string Description {
      get => Resources.ActionHideMessage_Action_Description;
    }
    public override EventActionTypes SupportedDataTypes {
      get => EventActionTypes.All;
    }

    public override UserControl ConfigurationControl {
      get {
        // Both checks test the view, so the view model is only created on the same first call that
        // creates the view.
        if (null == _ConfigurationElement) ConfigurationViewModel = new HideMessageConfigurationViewModel(_configuration);
        if (null == _ConfigurationElement) _ConfigurationElement = new HideMessageConfigurationView(ConfigurationViewModel);
        return _ConfigurationElement;
      }
    }

    private HideMessageConfiguration _configuration;
    private HideMessageConfigurationViewModel ConfigurationViewModel;
    private UserControl _ConfigurationElement;
    /// <summary>
    /// Returns a result carrying this action's Id even when hiding throws; the exception is logged
    /// as fatal to the event log and not rethrown.
    /// </summary>
    public override ActionResult Execute(FeatureProviderEventArgs args) {
      try {
        StaticProcessor.GetInstance().HandleActionHideMessage(_configuration.Workplace);
        return new ActionResult(Id);
      } catch (Exception _e) {
        Logger.Log(LogLevels.Fatal, _e, LogDestination.EventLog);
        return new ActionResult(Id);
      }
    }
    public override void SaveSettings(SettingsBase configuration) {
      // Any other settings type is logged and the stored list is left unchanged.
      if (!(configuration is ProviderConfiguration _config)) {
        Logger.Log(LogLevels.Fatal, Resources.ProviderConfiguration_ErrorWhileCasting, LogDestination.All);
        return;
      }
      // The first entry with this Id is removed so that the entry added below replaces it.
      var _CurrentConfiguration = _config.HideMessageConfigurations.FirstOrDefault(b => b.Id == Id);
      if (_CurrentConfiguration != null) {
        _config.HideMessageConfigurations.Remove(_CurrentConfiguration);
      }
      // The view model is null until ConfigurationControl has been read.
      var _NewConfiguration = ConfigurationViewModel?.Save();
      if (null == _NewConfiguration) _NewConfiguration = _configuration;
      _NewConfiguration.Name = Name;
      _config.HideMessageConfigurations.Add(_NewConfiguration);
      _NewConfiguration.Id = Id;
      // Later Execute calls use the saved workplace.
      _configuration = _NewConfiguration;
    }
  }
}
