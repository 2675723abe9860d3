/*
 * Decides whether a test is running for a board by asking the shared StaticProcessor singleton
 * about a board name, and stores this condition's configuration in the provider settings. Check
 * never throws: deserialization failures, unknown message types and exceptions all give false.
 * SaveSettings must receive a ProviderConfiguration, otherwise it logs a fatal error and changes
 * nothing.
 */
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.ProviderConfiguration;
using System;
using System.Linq;
using DORLELIO.Cliptest.Base;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Conditions {
  /// <summary>
  /// Board condition: a configured board takes precedence, otherwise the board comes from the
  /// incoming scanner or server message.
  /// </summary>
  public class TestRunningForBoardCondition : ConditionBase {
    private const string CONDITION_NAME = "IsTestRunningForBoard";

    public override string Description {
      get => Resources.TestRunningForBoard_Condition_Description;
    }
    public override EventActionTypes SupportedDataTypes {
      get => EventActionTypes.All;
    }

    private TestRunningForBoardConfiguration _configuration;

    public TestRunningForBoardCondition(Guid instanceId, string instanceName, string providerName, TestRunningForBoardConfiguration configuration, Guid id, string name)
      : base(instanceId, instanceName, providerName, id, name) {
      _configuration = configuration;
    }

    /// <summary>
    /// Returns the fixed internal name, not the localized text used by Description.
    /// </summary>
    public override string CondDefaultName => CONDITION_NAME;

    /// <summary>
    /// Example: with Board empty, a root element named ScannerMessage that deserializes looks up
    /// its Data as the board. A ServerMessage root looks up its Message instead. Any other root
    /// name gives false.
    /// </summary>
    public override bool Check(FeatureProviderEventArgs args) {
      bool _ConditionState;
      try {
        // With a board configured, the event message is ignored entirely.
        if (!string.IsNullOrEmpty(_configuration.Board)) {
          _ConditionState = StaticProcessor.GetInstance().IsTestRunningForBoard(_configuration.Board);
        } else if (string.IsNullOrEmpty(args?.Data?.Name.LocalName)) {
          _ConditionState = false;
        } else {
          var _MessageType = args.Data.Name.LocalName;
          if (_MessageType == ReceiverMessageNodes.ScannerMessage) {
            if (Helper.TryDeserialize(args.Data, out ScannerMessage scannerMessage)) {
              _ConditionState = StaticProcessor.GetInstance().IsTestRunningForBoard(scannerMessage.Data);
            } else {
              Logger.Log(LogLevels.Error, string.Format(Resources.XmlDeserialize_ErrorWhileDeserializing, $"{nameof(ScannerMessage)}", args.Data), LogDestination.EventLog);
              _ConditionState = false;
            }
          } else if (_MessageType != ReceiverMessageNodes.ServerMessage) {
            Logger.Log(LogLevels.Error, string.Format(Resources.XmlDeserialize_ErrorWhileDeserializing, $"{nameof(ScannerMessage)}", args.Data), LogDestination.EventLog);
            _ConditionState = false;
          } else if (!Helper.TryDeserialize(args.Data, out ServerMessage _ServerMessage)) {
            Logger.Log(LogLevels.Error, string.Format(Resources.XmlDeserialize_ErrorWhileDeserializing, $"{nameof(ScannerMessage)}", args.Data), LogDestination.EventLog);
            _ConditionState = false;
          } else {
            _ConditionState = StaticProcessor.GetInstance().IsTestRunningForBoard(_ServerMessage.Message);
          }
        }
      } catch (Exception _e) {
        Logger.Log(LogLevels.Fatal, _e, LogDestination.EventLog);
        _ConditionState = false;
      }

      return _ConditionState;
    }
    public override void SaveSettings(SettingsBase configuration) {
      if (!(configuration is ProviderConfiguration _config)) {
        Logger.Log(LogLevels.Fatal, Resources.ProviderConfiguration_ErrorWhileCasting, LogDestination.All);
        return;
      }

      // Replacing the entry with the same Id keeps one stored configuration per condition instead
      // of appending duplicates.
      var _CurrentConfiguration = _config.TestRunningForBoardConfigurations.FirstOrDefault(b => b.Id == Id);
      if (null != _CurrentConfiguration) _config.TestRunningForBoardConfigurations.Remove(_CurrentConfiguration);
      // This is the same instance, not a copy, so Id and Name are written into the live
      // configuration.
      var _NewConfiguration = _configuration;

      // Id and Name come from this condition and are set before the entry is added. The stored
      // entry therefore matches this condition even if the configuration passed to the constructor
      // held other values.
      _NewConfiguration.Id = Id;
      _NewConfiguration.Name = Name;
      _config.TestRunningForBoardConfigurations.Add(_NewConfiguration);
      _configuration = _NewConfiguration;
    }
  }
}
