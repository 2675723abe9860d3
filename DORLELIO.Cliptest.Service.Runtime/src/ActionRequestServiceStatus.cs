/*
 * Requests the service status: Execute ignores its arguments, fetches the status from the
 * StaticProcessor singleton, and raises ServiceStatusUpdated with it synchronously. SaveSettings
 * keeps one DefaultConfiguration per action Id in the provider configuration. Failures in Execute,
 * including exceptions from event handlers, are logged as Fatal and still yield an ActionResult
 * for Id.
 */
using DORLELIO.Cliptest.Service.Runtime;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.ProviderConfiguration;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Actions
{
    public class ActionRequestServiceStatus : ActionBase
    {
        private const string _text =     "Request Service Status"                ;

        public override bool AllowDuplication
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => false                  ;
        }

        public override string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => default(string);
        }
        public override EventActionTypes SupportedDataTypes
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => (EventActionTypes)65535;
        }

        /// <summary>
        /// Chains to the full constructor with Guid.Empty as the id and a null name.
        /// </summary>
        public ActionRequestServiceStatus(Guid instanceId, string instanceName, string providerName)
            : this(instanceId, instanceName, providerName, Guid.Empty, null) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ActionRequestServiceStatus(Guid instanceId, string instanceName, string providerName, Guid id, string name) : base(instanceId, instanceName, providerName, id, name)
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override ActionResult Execute(FeatureProviderEventArgs args)
        {
            try
            {
                // Subscribers run inside the try, so an exception thrown by any handler is caught
                // and logged here too.
                OnServiceStatusUpdated(StaticProcessor.GetInstance().GetServiceStatus());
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
            // Any other settings type is logged as Fatal and nothing is stored.
            var testEnvironment = configuration as ProviderConfiguration;
            if (testEnvironment == null)
            {
                Logger.Log(LogLevels.Fatal, "Configuration is not a ProviderConfiguration!", (LogDestination)6);
                return;
            }

            // The entry is replaced rather than appended, so each Id has a single entry.
            DefaultConfiguration existingConfiguration = testEnvironment.DefaultConfigurations.FirstOrDefault(IsCurrentConfiguration);
            if (existingConfiguration != null)
            {
                testEnvironment.DefaultConfigurations.Remove(existingConfiguration);
            }
            // Holds only Id, Name and the type name the provider creates it by, because this action
            // has no further settings.
            testEnvironment.DefaultConfigurations.Add(new DefaultConfiguration(Id, Name, nameof(ActionRequestServiceStatus)));
        }
        /// <summary>
        /// Compares by Id only, so an entry saved under a different name is still found and
        /// replaced.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool IsCurrentConfiguration(DefaultConfiguration element)
        {
            return element.Id == Id;
        }
        /// <summary>
        /// With no subscribers the null-conditional invoke does nothing. Each call wraps the status
        /// in a new ServiceStatusChangedEventArgs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void OnServiceStatusUpdated(DORLELIO.Cliptest.Base.DataTypes.Messages.ServiceStatusMessage statusMessage) =>
            ServiceStatusUpdated?.Invoke(this, new ServiceStatusChangedEventArgs
            {
                ServiceStatus = statusMessage
            });
        /// <summary>
        /// Raised from Execute on the calling thread. Nothing stores the status, so a subscriber
        /// added after an Execute does not receive it.
        /// </summary>
        public event EventHandler<DORLELIO.Cliptest.Base.Events.ServiceStatusChangedEventArgs> ServiceStatusUpdated;
    }
}
