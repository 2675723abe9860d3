/*
 * Turns each XML message handed to MessageReceived into FeatureProviderEventArgs and raises it
 * through the base class's OnOccurred, with no filtering. SaveSettings writes this event's HTTP
 * message entry into a ProviderConfiguration. Before adding the fresh entry it removes the first
 * stored entry whose Id matches, so saving the same event again replaces that entry rather than
 * adding another.
 */
using DORLELIO.Cliptest.Service.Runtime;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.ProviderConfiguration;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Events;

/// <summary>
/// Raised for each HTTP message handed to MessageReceived. Its only setting is an HTTP message
/// entry keyed by Id.
/// </summary>
public class EventHttpMessageReceived : EventBase
{
	private const string EventName = "Http Message Received";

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
			return "Http-Nachricht empfangen";
		}
	}

	public override EventActionTypes EventDataType
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return EventActionTypes.HttpMessage;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public EventHttpMessageReceived(Guid instanceId, string instanceName, string providerName, Guid id, string name)
		: base(instanceId, instanceName, providerName, id, name)
	{
	}

	/// <summary>
	/// Set only by the constructor that takes a HttpMessageConfiguration; the other constructor
	/// leaves it null.
	/// </summary>
	private HttpMessageConfiguration _configuration;

	/// <summary>
	/// Runs the base setup through the other constructor first, then keeps the configuration whose
	/// Message SaveSettings copies.
	/// </summary>
	public EventHttpMessageReceived(Guid instanceId, string instanceName, string providerName, HttpMessageConfiguration configuration, Guid id, string name)
		: this(instanceId, instanceName, providerName, id, name) => _configuration = configuration;

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void MessageReceived(System.Xml.Linq.XElement message)
	{
		OnOccurred(new FeatureProviderEventArgs(message));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SaveSettings(SettingsBase configuration)
	{
		// The as cast yields null when the settings are a different SettingsBase type or null; the
		// method then only logs and changes nothing.
		ProviderConfiguration providerConfiguration = configuration as ProviderConfiguration;
		if (providerConfiguration == null)
		{
			Logger.Log(LogLevels.Debug, "Provider configuration is not correctly loaded.", LogDestination.BufferViaFile);
			return;
		}
		// IsOwnConfiguration matches entries by Id alone, so an entry whose Name differs is still
		// replaced.
		HttpMessageConfiguration defaultConfiguration = providerConfiguration.HttpMessageConfigurations.FirstOrDefault(IsOwnConfiguration);
		if (defaultConfiguration != null)
		{
			providerConfiguration.HttpMessageConfigurations.Remove(defaultConfiguration);
		}
		// The entry is rebuilt from the base Id and Name each time, and its Message is null when
		// no configuration was given.
		providerConfiguration.HttpMessageConfigurations.Add(new HttpMessageConfiguration { Id = base.Id, Name = base.Name, Message = _configuration?.Message });
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private bool IsOwnConfiguration(HttpMessageConfiguration b)
	{
		return b.Id == base.Id;
	}
}
