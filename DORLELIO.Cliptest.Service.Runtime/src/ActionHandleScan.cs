/*
 * Runs a handle-scan action. Execute picks the message type from the local name of the event
 * data's name, deserializes it with Helper.TryDeserialize, and passes its payload and the
 * configured Workplace to the StaticProcessor singleton. ConfigurationControl builds a view model
 * over _configuration on first use. SaveSettings takes that view model's result, or the current
 * configuration if no view was built, and swaps it into the provider's HandleScanConfigurations
 * list.
 */
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration;
using DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration.Actions.HandleScanConfiguration;
using DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration.ProviderConfiguration;
using DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Events;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Service.Runtime
{
    public class ActionHandleScan : ActionBase
    {
        /// <summary>
        /// Read by Execute for Workplace and replaced by SaveSettings. If it is null, a
        /// deserialized message makes Execute throw, which is caught and logged as Fatal.
        /// </summary>
        private HandleScanConfiguration _configuration;
        /// <summary>
        /// Stays null until ConfigurationControl is first read, and SaveSettings relies on that
        /// null to fall back to _configuration.
        /// </summary>
        private HandleScanConfigurationViewModel _viewModel;
        private const string _text =     "Handle Scan"                              ;
        private UserControl          _userControl =    null                ;

        public override bool AllowDuplication
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => true                   ;
        }

        public override string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => default(string);
        }

        public override UserControl ConfigurationControl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Built once and cached, so the view model wraps whatever _configuration held at
                // the first read and later reads return the same control.
                if (_userControl == null)
                {
                    _viewModel = new HandleScanConfigurationViewModel(_configuration);
                    _userControl = new HandleScanConfigurationView(_viewModel);
                }
                return _userControl;
            }
        }

        public override EventActionTypes SupportedDataTypes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (EventActionTypes)48;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ActionResult Execute(FeatureProviderEventArgs args)
        {
            var eventScanReceived = args?.Source as EventScanReceived;
            if (eventScanReceived != null)
            {
                Logger.Log(LogLevels.Error, string.Concat(ProviderName, ": ", eventScanReceived.Name, ".", eventScanReceived.InstanceName, " -> ", Name, ".", InstanceName, ": Data argument is null."), (LogDestination)6);
                return new ActionResult(Id);
            }

            try
            {
                // A null args or Data throws a NullReferenceException here, which the catch logs
                // as Fatal.
                string receivedDataType  =    args.Data.Name.LocalName     ;
                switch (receivedDataType)
                {
                    case "ServerMessage":
                        {
                            ServerMessage statusMessage;
                            // A ServerMessage payload that fails to deserialize is logged and
                            // skipped.
                            if (!Helper.TryDeserialize(args.Data, out statusMessage))
                            {
                                Logger.Log(LogLevels.Error, $"Unknown Data: {args.Data}", (LogDestination)6);
                                break;
                            }
                            StaticProcessor.GetInstance().HandleActionHandleScan(statusMessage.Message, _configuration.Workplace);
                            break;
                        }
                    case "ScannerMessage":
                        {
                            ScannerMessage source;
                            if (Helper.TryDeserialize(args.Data, out source))
                            {
                                StaticProcessor.GetInstance().HandleActionHandleScan(source.Data, _configuration.Workplace);
                                break;
                            }
                            Logger.Log(LogLevels.Error, $"Unknown Data: {args.Data}", (LogDestination)6);
                            break;
                        }
                    default:
                        {
                            Logger.Log(LogLevels.Error, $"Unknown Data: {args.Data}", (LogDestination)6);
                            break;
                        }
                }
                // Unknown data, failed deserialization and success all return the same
                // ActionResult built from Id alone.
                return new ActionResult(Id);
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Fatal, ex, (LogDestination)6);
                return new ActionResult(Id);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void SaveSettings(SettingsBase configuration)
        {
            // Any other settings type is logged as Fatal and leaves all state unchanged.
            var testConfiguration = configuration as ProviderConfiguration;
            if (testConfiguration == null)
            {
                Logger.Log(LogLevels.Fatal, "Testconfiguration hasn`t been initialized", (LogDestination)0);
                return;
            }

            // Only the first entry with this Id is removed before the add, so the list keeps one
            // entry per Id if it held at most one before.
            HandleScanConfiguration oldConfiguration = testConfiguration.HandleScanConfigurations.FirstOrDefault(IsCurrentConfiguration);
            if (oldConfiguration != null)
            {
                testConfiguration.HandleScanConfigurations.Remove(oldConfiguration);
            }

            // If both the view model and _configuration are null, setting Id throws. Id and Name
            // are stamped from the action so IsCurrentConfiguration finds this entry on the next
            // save.
            HandleScanConfiguration newConfiguration = _viewModel?.Save() ?? _configuration;
            newConfiguration.Id = Id;
            newConfiguration.Name = Name;
            testConfiguration.HandleScanConfigurations.Add(newConfiguration);
            _configuration = newConfiguration;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsCurrentConfiguration(HandleScanConfiguration element)
        {
            // Matches on Id only, so an entry stored under another name is still replaced.
            return element.Id == Id;
        }

    }
}
