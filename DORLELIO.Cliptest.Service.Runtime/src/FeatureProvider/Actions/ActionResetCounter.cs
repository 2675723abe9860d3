/*
 * On each event, whatever its data, asks the object returned by StaticProcessor.GetInstance() to
 * reset the configured counter type for the configured workplace. Its ResetCounterConfiguration
 * follows the same cycle as the print action. The lazily built view model edits it, and
 * SaveSettings replaces the provider's entry with the same Id by the saved or current object.
 */
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration;
using DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration.ProviderConfiguration;
using DORLELIO.Library.Settings;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Actions
{
	public class ActionResetCounter : ActionBase
	{
	    public ActionResetCounter(Guid instanceId, string instanceName, string providerName, ResetCounterConfiguration configuration, Guid id, string name)
	        : base(instanceId, instanceName, providerName, id, name) => _configuration = configuration;

		/// <summary>
		/// Holds the Workplace and CounterType read by Execute; replaced by SaveSettings.
		/// </summary>
		private ResetCounterConfiguration _configuration;

		private ResetCounterConfigurationViewModel _viewModel;

		private const string ActionDescription = "Reset Counter";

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
				return "Reset Counter";
			}
		}

		/// <summary>
		/// The view model is created only here, so calling SaveSettings before the first read falls
		/// back to _configuration.
		/// </summary>
		public override UserControl ConfigurationControl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (this._configurationControl == null)
				{
					this._viewModel = new ResetCounterConfigurationViewModel(this._configuration);
					this._configurationControl = new ResetCounterConfigurationView(this._viewModel);
				}
				return this._configurationControl;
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
		/// The event arguments are ignored. If an exception is thrown, it is logged and a result
		/// with this action's Id is still returned, so the caller gets a result either way.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override ActionResult Execute(FeatureProviderEventArgs args)
		{
			try
			{
				StaticProcessor.GetInstance().HandleActionResetCounter(this._configuration.Workplace, this._configuration.CounterType);
				return new ActionResult(base.Id);
			}
			catch (Exception e)
			{
				Logger.Log(LogLevels.Error, e, LogDestination.File);
			}
			return new ActionResult(base.Id);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void SaveSettings(SettingsBase configuration)
		{
			ProviderConfiguration providerConfiguration = configuration as ProviderConfiguration;
			if (providerConfiguration == null)
			{
				Logger.Log(LogLevels.Error, "Failed to set new settings, configuration is null.", LogDestination.Default);
				return;
			}
			// Only the first entry with this Id is removed before the new one is added.
			ResetCounterConfiguration resetCounterConfiguration = providerConfiguration.ResetCounterConfigurations.FirstOrDefault((ResetCounterConfiguration b) => b.Id == base.Id);
			if (resetCounterConfiguration != null)
			{
				providerConfiguration.ResetCounterConfigurations.Remove(resetCounterConfiguration);
			}
			ResetCounterConfigurationViewModel viewModel = this._viewModel;
			// If Save returns null or there is no view model, the current object is stamped with
			// the Id and Name and added back as it is.
			ResetCounterConfiguration item = (viewModel != null) ? viewModel.Save() : null;
			if (item == null)
			{
				item = this._configuration;
			}
			item.Id = base.Id;
			item.Name = base.Name;
			providerConfiguration.ResetCounterConfigurations.Add(item);
			this._configuration = item;
		}
	}
}
