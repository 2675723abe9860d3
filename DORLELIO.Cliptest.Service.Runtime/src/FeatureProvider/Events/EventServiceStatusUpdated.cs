/*
 * Raises an event carrying the serialized ServiceStatus each time ServiceStatusUpdated is called.
 * Its signature fits an event handler taking ServiceStatusChangedEventArgs, so it can be
 * subscribed directly to a status-change event. SaveSettings stores a plain DefaultConfiguration
 * entry, since this event has no settings of its own beyond Id and Name.
 */
using DORLELIO.Cliptest.Service.Runtime;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Messages;
using DORLELIO.Cliptest.Base.Events;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.ProviderConfiguration;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Events;

public class EventServiceStatusUpdated : EventBase
{
	private const string EventName = "Service Status Updated";

	public override bool AllowDuplication
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return false;
		}
	}

	public override string Description
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return "offlineCSE geändert ";
		}
	}

	public override EventActionTypes EventDataType
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return EventActionTypes.ServiceStatus;
		}
	}

	/// <summary>
	/// Uses Guid.Empty as Id and null as name; SaveSettings then matches and stores entries under
	/// Guid.Empty.
	/// </summary>
	public EventServiceStatusUpdated(Guid instanceId, string instanceName, string providerName)
		: this(instanceId, instanceName, providerName, Guid.Empty, null) { }

	[MethodImpl(MethodImplOptions.NoInlining)]
	public EventServiceStatusUpdated(Guid instanceId, string instanceName, string providerName, Guid id, string name)
		: base(instanceId, instanceName, providerName, id, name)
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ServiceStatusUpdated(object sender, ServiceStatusChangedEventArgs e)
	{
		OnOccurred(new FeatureProviderEventArgs(Helper.Serialize(e.ServiceStatus, false)));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SaveSettings(SettingsBase configuration)
	{
		// Any settings object other than a ProviderConfiguration, including null, ends with a log
		// line and no change.
		ProviderConfiguration providerConfiguration = configuration as ProviderConfiguration;
		if (providerConfiguration == null)
		{
			Logger.Log(LogLevels.Debug, "Provider configuration is not correctly loaded.", LogDestination.BufferViaFile);
			return;
		}
		// Matching is by Id only, and only the first matching entry is removed before the new one
		// is added.
		DefaultConfiguration defaultConfiguration = providerConfiguration.DefaultConfigurations.FirstOrDefault(IsOwnConfiguration);
		if (defaultConfiguration != null)
		{
			providerConfiguration.DefaultConfigurations.Remove(defaultConfiguration);
		}
		// The third argument is the class name produced by nameof, so it follows a rename of the
		// class.
		providerConfiguration.DefaultConfigurations.Add(new DefaultConfiguration(base.Id, base.Name, nameof(EventServiceStatusUpdated)));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private bool IsOwnConfiguration(DefaultConfiguration b)
	{
		return b.Id == base.Id;
	}
}
