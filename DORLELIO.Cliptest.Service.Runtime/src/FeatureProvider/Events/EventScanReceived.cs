/*
 * Filters incoming scanner messages against a ScanReceivedConfiguration and raises an event
 * carrying the serialized message only when every filter passes. The configuration is shared
 * between filtering, the configuration view and saving. Reading ConfigurationControl creates the
 * view model; until that happens, SaveSettings writes back the stored configuration unchanged.
 * After a save, the saved object replaces _configuration, so later ScanReceived calls filter with
 * the edited values.
 */
using DORLELIO.Cliptest.Service.Runtime;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.DataTypes.Receiver;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.ProviderConfiguration;
using DORLELIO.Library.Settings;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Events;

public class EventScanReceived : EventBase
{
    public EventScanReceived(Guid instanceId, string instanceName, string providerName, ScanReceivedConfiguration configuration, Guid id, string name)
        : base(instanceId, instanceName, providerName, id, name) => _configuration = configuration;

	private ScanReceivedConfiguration _configuration;

	/// <summary>
	/// Stays null until ConfigurationControl is first read.
	/// </summary>
	private ScanReceivedConfigurationViewModel _configurationViewModel;

	private const string EventName = "Scan Received";

	private UserControl _configurationControl;

	public override bool AllowDuplication
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return true;
		}
	}

	public override string Description
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return "Scan empfangen";
		}
	}

	public override UserControl ConfigurationControl
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			// The view and view model are built together once and reused on every later read, so
			// edits made in the view survive until saved.
			if (_configurationControl == null)
			{
				_configurationViewModel = new ScanReceivedConfigurationViewModel(_configuration);
				_configurationControl = new ScanReceivedConfigurationView(_configurationViewModel);
			}
			return _configurationControl;
		}
	}

	public override EventActionTypes EventDataType
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return EventActionTypes.ScannerMessage;
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public void ScanReceived(string cientId, string workplace, ScannerMessage scannerMessage)
	{
		// An empty or null Workplace accepts every workplace; with Workplace "A", a scan from
		// workplace "B" is dropped.
		if (!string.IsNullOrEmpty(_configuration.Workplace) && workplace != _configuration.Workplace)
		{
			return;
		}
		// The message type must match exactly; there is no setting that accepts all types.
		if (scannerMessage.MessageType != _configuration.MessageType)
		{
			return;
		}
		// A non-empty Pattern needs at least one regex match anywhere in Data, not a whole-string
		// match, unless the pattern itself anchors.
		if (!string.IsNullOrEmpty(_configuration.Pattern) && Regex.Matches(scannerMessage.Data, _configuration.Pattern).Count <= 0)
		{
			return;
		}
		// The whole ScannerMessage is serialized, not just its Data.
		XElement message = Helper.Serialize(scannerMessage, false);
		OnOccurred(new FeatureProviderEventArgs(message));
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public override void SaveSettings(SettingsBase configuration)
	{
		ProviderConfiguration providerConfiguration = configuration as ProviderConfiguration;
		if (providerConfiguration == null)
		{
			Logger.Log(LogLevels.Debug, "Provider configuration is not correctly loaded.", LogDestination.File);
			return;
		}
		ScanReceivedConfiguration scanReceivedConfiguration = providerConfiguration.ScanReceivedConfigurations.FirstOrDefault(IsOwnConfiguration);
		if (scanReceivedConfiguration != null)
		{
			providerConfiguration.ScanReceivedConfigurations.Remove(scanReceivedConfiguration);
		}
		// The view model's Save result is preferred; if there is no view model or Save returns
		// null, the stored configuration is written back.
		ScanReceivedConfiguration scanReceivedConfiguration2 = _configurationViewModel?.Save() ?? _configuration;
		// Id and Name are overwritten so the entry is found by IsOwnConfiguration on the next
		// save.
		scanReceivedConfiguration2.Id = base.Id;
		scanReceivedConfiguration2.Name = base.Name;
		providerConfiguration.ScanReceivedConfigurations.Add(scanReceivedConfiguration2);
		_configuration = scanReceivedConfiguration2;
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private bool IsOwnConfiguration(ScanReceivedConfiguration b)
	{
		return b.Id == base.Id;
	}
}
