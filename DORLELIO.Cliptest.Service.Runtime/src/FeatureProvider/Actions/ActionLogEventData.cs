/*
 * Writes the incoming event's data to the file log and saves itself as a plain default
 * configuration entry. It has no settings of its own, so Execute only reads its argument and
 * SaveSettings only writes the Id, Name and type name into the provider configuration.
 */
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.ProviderConfiguration;
using DORLELIO.Library.Settings;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Actions
{
	public class ActionLogEventData : ActionBase
	{
		private const string ActionDescription = "Log Event Data";

		/// <summary>
		/// Returning false marks this action as not duplicable, unlike the print and reset-counter
		/// actions.
		/// </summary>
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
				return "Log Event Data";
			}
		}

		public override EventActionTypes SupportedDataTypes
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return EventActionTypes.All;
			}
		}

		/// <summary>
		/// Forwards Guid.Empty as id and null as name to the full constructor.
		/// </summary>
		public ActionLogEventData(Guid instanceId, string instanceName, string providerName)
			: this(instanceId, instanceName, providerName, Guid.Empty, null) { }

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ActionLogEventData(Guid instanceId, string instanceName, string providerName, Guid id, string name) : base(instanceId, instanceName, providerName, id, name)
		{
		}

		/// <summary>
		/// If args or its Data is null, the logged message is null; otherwise it is Data's ToString
		/// text. The result carries only this action's Id.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override ActionResult Execute(FeatureProviderEventArgs args)
		{
			Logger.Log(LogLevels.Info, ((args != null) ? args.Data : null)?.ToString(), LogDestination.File);
			return new ActionResult(base.Id);
		}

		/// <summary>
		/// Removes the first entry with this action's Id and then adds a fresh one whose third
		/// value is the literal type name ActionLogEventData.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SaveSettings(SettingsBase configuration)
		{
			ProviderConfiguration providerConfiguration = configuration as ProviderConfiguration;
			if (providerConfiguration == null)
			{
				Logger.Log(LogLevels.Error, "Failed to set new settings, configuration is null.", LogDestination.File);
				return;
			}
			DefaultConfiguration defaultConfiguration = providerConfiguration.DefaultConfigurations.FirstOrDefault((DefaultConfiguration b) => b.Id == base.Id);
			if (defaultConfiguration != null)
			{
				providerConfiguration.DefaultConfigurations.Remove(defaultConfiguration);
			}
			providerConfiguration.DefaultConfigurations.Add(new DefaultConfiguration(base.Id, base.Name, nameof(ActionLogEventData)));
		}
	}
}
