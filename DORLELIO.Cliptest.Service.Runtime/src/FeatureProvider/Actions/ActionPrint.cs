/*
 * Prints through the object returned by StaticProcessor.GetInstance() on each event. The workplace
 * comes from the event data when that data is named Test and deserializes; otherwise it comes from
 * the stored PrintConfiguration. The configuration given to the constructor is what the lazily
 * built view model edits. SaveSettings takes the view model's result when there is one, stamps it
 * with this action's Id and Name, swaps it into PrintConfigurations and keeps it as the current
 * configuration.
 */
using DORLELIO.Cliptest.Service.Runtime;
using DORLELIO.Cliptest.Base.DataTypes;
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
	public class ActionPrint : ActionBase
	{
	    public ActionPrint(Guid instanceId, string instanceName, string providerName, PrintConfiguration configuration, Guid id, string name)
	        : base(instanceId, instanceName, providerName, id, name) => _configuration = configuration;

		/// <summary>
		/// Current settings, read by Execute and replaced by SaveSettings with the saved object.
		/// </summary>
		private PrintConfiguration _configuration;

		/// <summary>
		/// Created only together with the control, so it stays null until ConfigurationControl is
		/// first read.
		/// </summary>
		private PrintConfigurationViewModel _viewModel;

		private const string ActionDescription = "Print";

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
				return "Print";
			}
		}

		/// <summary>
		/// Built once, on the first read. Later reads return the same control even after
		/// SaveSettings has replaced _configuration.
		/// </summary>
		public override UserControl ConfigurationControl
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				if (this._configurationControl == null)
				{
					this._viewModel = new PrintConfigurationViewModel(this._configuration);
					this._configurationControl = new PrintConfigurationView(this._viewModel);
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

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override ActionResult Execute(FeatureProviderEventArgs args)
		{
			ActionResult result;
			try
			{
				// If the data is named Test and deserializes, that payload is printed. If it is
				// named Test but does not deserialize, a warning is logged and the configured
				// Workplace is used instead. Any other or missing data uses the configured
				// Workplace directly. PrinterEvent always comes from the configuration.
				if (args?.Data?.Name.LocalName == "Test")
				{
					Test workplace;
					if (Helper.TryDeserialize(args.Data, out workplace))
					{
						StaticProcessor.GetInstance().HandleActionPrint(workplace, this._configuration.PrinterEvent);
						result = new ActionResult(base.Id);
					}
					else
					{
						Logger.Log(LogLevels.Warn, string.Format("Deserialize {0} is wrong", args.Data), LogDestination.File);
						StaticProcessor.GetInstance().HandleActionPrint(this._configuration.Workplace, this._configuration.PrinterEvent);
						result = new ActionResult(base.Id);
					}
				}
				else
				{
					StaticProcessor.GetInstance().HandleActionPrint(this._configuration.Workplace, this._configuration.PrinterEvent);
					result = new ActionResult(base.Id);
				}
			}
			catch (Exception e)
			{
				// Any exception, including one thrown while deserializing or printing, is logged
				// and still yields a result with this action's Id.
				Logger.Log(LogLevels.Error, e, LogDestination.File);
				result = new ActionResult(base.Id);
			}
			return result;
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
			PrintConfiguration printConfiguration = providerConfiguration.PrintConfigurations.FirstOrDefault((PrintConfiguration b) => b.Id == base.Id);
			if (printConfiguration != null)
			{
				providerConfiguration.PrintConfigurations.Remove(printConfiguration);
			}
			// With no view model, or a null from Save, the existing configuration object is reused
			// and changed in place.
			PrintConfiguration printConfiguration2 = ((this._viewModel != null) ? this._viewModel.Save() : null) ?? this._configuration;
			printConfiguration2.Id = base.Id;
			printConfiguration2.Name = base.Name;
			providerConfiguration.PrintConfigurations.Add(printConfiguration2);
			this._configuration = printConfiguration2;
		}
	}
}
