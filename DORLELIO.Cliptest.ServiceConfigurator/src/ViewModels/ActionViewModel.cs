/*
 * Wraps an ActionBase capability for the configurator UI. It exposes the action through the
 * inherited Capability slot, and in typed form through FeatureProviderAction and
 * SupportedDataTypes. The constructor builds a ConditionsConfigurationViewModel over the same
 * configured feature provider collection it passes to the base, so the conditions and the
 * capability share one provider list.
 */
using System.Runtime.CompilerServices;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Eventing;
using DORLELIO.Cliptest.Service.GUI.Localization;
using DORLELIO.Library.FontAwesome.WPF;

namespace DORLELIO.Cliptest.Service.GUI.ViewModels
{
	public class ActionViewModel : CapabilityViewModel
	{
		private ConditionsConfigurationViewModel _conditionsConfiguration;

		private ActionBase _featureProviderAction;

		/// <summary>
		/// Hides the base Icon with a fixed icon for actions; because it is static, it is read from
		/// the type rather than from an instance.
		/// </summary>
		public new static FontAwesomeIcon Icon
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return (FontAwesomeIcon)61778;
			}
		}

		public static string CapabilityType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return LocalizeManager.Instance.Text_Eventing_CapabilityTypeAction;
			}
		}

		public ConditionsConfigurationViewModel ConditionsConfiguration
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _conditionsConfiguration;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (_conditionsConfiguration != value)
				{
					_conditionsConfiguration = value;
					RaisePropertyChanged("ConditionsConfiguration");
				}
			}
		}

		public sealed override CapabilityBase Capability
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _featureProviderAction;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The comparison uses the incoming value, but the cast stores null when that value
				// is not an ActionBase, so FeatureProviderAction and SupportedDataTypes then see
				// null.
				if (value != _featureProviderAction)
				{
					_featureProviderAction = value as ActionBase;
					RaisePropertyChanged("Capability");
				}
			}
		}

		public ActionBase FeatureProviderAction
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return Capability as ActionBase;
			}
		}

		public EventActionTypes SupportedDataTypes
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				// Reads through FeatureProviderAction, so this throws a NullReferenceException
				// when no ActionBase is stored.
				return FeatureProviderAction.SupportedDataTypes;
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ActionViewModel(ActionBase capability, ExtendedObservableCollection<FeatureProviderConfigurationViewModel> configuredFeatureProviders)
			: base(configuredFeatureProviders)
		{
			Capability = capability;
			ConditionsConfiguration = new ConditionsConfigurationViewModel(configuredFeatureProviders);
		}
	}
}
