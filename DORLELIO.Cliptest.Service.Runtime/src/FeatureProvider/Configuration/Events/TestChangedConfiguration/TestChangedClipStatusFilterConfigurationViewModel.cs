/*
 * Holds an LED number and a clip test state for a status filter as a view model that notifies
 * bound views of edits, and turns them into a configuration object on save. Each setter raises its
 * change notification only when the value actually differs, and Save copies the current values
 * into a new configuration.
 */
using System.Resources;
using System.Runtime.CompilerServices;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DMMEBDKNIKBNFBIPBGBADKCPABBIFCNLMOFM;

namespace DORLELIO.Cliptest.Service.Runtime.FeatureProvider.Configuration.Events.TestChangedConfiguration;

public class TestChangedClipStatusFilterConfigurationViewModel : ConfigurationViewModelBase
{
	private int _led;

	private ClipTestState _state;

	public int Led
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _led;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			// Equal values return early, so no redundant notification is raised; setting Led to 3
			// when it is already 3 does nothing.
			if (value == _led)
			{
				return;
			}
			_led = value;
			base.RaisePropertyChanged(JIHAJBEINKIMNALEEDNBPFFJNFDKPCKMLCEL.CLEKIIDBFGMDMBDDBJAPDKGIDMFBLLOAFFGD(40416));
		}
	}

	public ClipTestState State
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		get
		{
			return _state;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		set
		{
			if (value == _state)
			{
				return;
			}
			_state = value;
			base.RaisePropertyChanged(JIHAJBEINKIMNALEEDNBPFFJNFDKPCKMLCEL.CLEKIIDBFGMDMBDDBJAPDKGIDMFBLLOAFFGD(2160));
		}
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TestChangedClipStatusFilterConfigurationViewModel()
	{
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	public TestChangedClipStatusFilterConfiguration Save()
	{
		// Every call creates a new configuration object filled from the current property values,
		// and the view model keeps no reference to it.
		TestChangedClipStatusFilterConfiguration testChangedClipStatusFilterConfiguration = new TestChangedClipStatusFilterConfiguration();
		testChangedClipStatusFilterConfiguration.Led = Led;
		testChangedClipStatusFilterConfiguration.State = State;
		return testChangedClipStatusFilterConfiguration;
	}
}
