/*
 * Holds the purge page settings: an interval, a maximum entry age, a start type and a list of
 * per-element view models. Update fills the page from a PurgeConfiguration, and Save builds a new
 * PurgeConfiguration from the current values, so the two together round-trip the page. The setters
 * of the three scalar values mark the shared SettingsViewModel as changed whenever a value
 * differs, while replacing the PurgeElements collection does not.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.Service.GUI.ViewModels
{
	public partial class PurgeSettingsViewModel : PageViewModelBase
	{
		private int _interval;

		private int _maxEntryAge;

		private ExtendedObservableCollection<PurgeElementViewModel> _purgeElements;

		private PurgeStartTypes _startType;

		public int Interval
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _interval;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (_interval != value)
				{
					_interval = value;
					RaisePropertyChanged("Interval");
					SettingsViewModel.SettingsChanged = true;
				}
			}
		}

		public int MaxEntryAge
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _maxEntryAge;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (_maxEntryAge != value)
				{
					_maxEntryAge = value;
					RaisePropertyChanged("MaxEntryAge");
					SettingsViewModel.SettingsChanged = true;
				}
			}
		}

		public ExtendedObservableCollection<PurgeElementViewModel> PurgeElements
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _purgeElements;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (_purgeElements != value)
				{
					_purgeElements = value;
					RaisePropertyChanged("PurgeElements");
				}
			}
		}

		public PurgeStartTypes StartType
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return _startType;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				if (_startType != value)
				{
					_startType = value;
					RaisePropertyChanged("StartType");
					SettingsViewModel.SettingsChanged = true;
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public void Update(PurgeConfiguration config)
		{
			Interval = config.Interval;
			MaxEntryAge = config.MaxEntryAge;
			StartType = config.StartType;
			// Clearing first makes the list mirror config.Elements exactly and in order, instead
			// of appending to entries from an earlier load. PurgeElements must already be set,
			// since it is not created here.
			PurgeElements.Clear();
			using List<PurgeElement>.Enumerator enumerator = config.Elements.GetEnumerator();
			while (enumerator.MoveNext())
			{
				PurgeElement current = enumerator.Current;
				PurgeElements.Add(new PurgeElementViewModel(current));
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public PurgeConfiguration Save()
		{
			// Elements are added after construction, one Save() result per view model in list
			// order, so an empty PurgeElements yields a configuration holding only the three
			// scalar values.
			PurgeConfiguration result = new PurgeConfiguration(Interval, MaxEntryAge, StartType);
			using IEnumerator<PurgeElementViewModel> enumerator = PurgeElements.GetEnumerator();
			while (enumerator.MoveNext())
			{
				PurgeElementViewModel current = enumerator.Current;
				result.Elements.Add(current.Save());
			}
			return result;
		}
	}
}
