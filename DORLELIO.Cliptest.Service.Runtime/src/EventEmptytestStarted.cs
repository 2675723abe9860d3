/*
 * Describes the "Emptytest Started" event, a counterpart of the Cliptest event with its own
 * description key and type tag. It is solo, and its AllowDuplication returns false. TestChanged
 * serializes a Test to XML and raises it as FeatureProviderEventArgs through the base class.
 * SaveSettings updates the provider's default-configuration list by dropping this event's existing
 * entry, matched by Id, and appending a fresh one. No state is kept beyond what the base class
 * holds.
 */
using DORLELIO.Cliptest.Service.Runtime;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Library.Settings;
using ProviderConfiguration = DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.ProviderConfiguration.ProviderConfiguration;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Events
{
	public class EventEmptytestStarted : EventBase
	{
		private const string EventName = "Emptytest Started";

		public override string Description
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return "EMPTYTEST_WILL_START_MESSAGE";
			}
		}

		public override EventActionTypes EventDataType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return EventActionTypes.Solo;
			}
		}

		public override bool AllowDuplication
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The defaults are an empty Guid id and a null name, which are forwarded unchanged to the
		/// base constructor.
		/// </summary>
		public EventEmptytestStarted(Guid instanceId, string instanceName, string providerName)
			: this(instanceId, instanceName, providerName, Guid.Empty, null) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public EventEmptytestStarted(Guid instanceId, string instanceName, string providerName, Guid id, string name) : base(instanceId, instanceName, providerName, id, name)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void TestChanged(Test test)
		{
			// The second argument to Serialize is false here, as in the Cliptest event, so both
			// events build their payload the same way.
			XElement eventData = Helper.Serialize<Test>(test, false);
			base.OnOccurred(new FeatureProviderEventArgs(eventData));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SaveSettings(SettingsBase configuration)
		{
			// Anything that is not a ProviderConfiguration, null included, produces an error log
			// entry and an early return with nothing written.
			ProviderConfiguration providerConfiguration = configuration as ProviderConfiguration;
			if (providerConfiguration == null)
			{
				DORLELIO.Cliptest.Base.Misc.Logger.Log(DORLELIO.Cliptest.Base.DataTypes.Enums.LogLevels.Error, "CLIPTEST_SAVE_SETTINGS_NULL_ERROR", DORLELIO.Cliptest.Base.DataTypes.Enums.LogDestination.Both);
				return;
			}
			// The lookup stops at the first entry whose Id equals this event's Id; that entry is
			// removed and a new DefaultConfiguration carrying Id, Name and the
			// "EventEmptytestStarted" type name is appended at the end of the list.
			DefaultConfiguration defaultConfiguration = providerConfiguration.DefaultConfigurations.FirstOrDefault(IsOwnConfiguration);
			if (defaultConfiguration != null)
			{
				providerConfiguration.DefaultConfigurations.Remove(defaultConfiguration);
			}
			providerConfiguration.DefaultConfigurations.Add(new DefaultConfiguration(base.Id, base.Name, nameof(EventEmptytestStarted)));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private bool IsOwnConfiguration(DefaultConfiguration b)
		{
			// Ids are compared with Guid equality; other fields of the entry play no part.
			return b.Id == base.Id;
		}
	}
}
