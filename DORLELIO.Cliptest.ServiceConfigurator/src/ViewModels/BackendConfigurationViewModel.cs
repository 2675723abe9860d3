using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Interfaces;

namespace DORLELIO.Cliptest.Service.GUI.ViewModels;

public class BackendConfigurationViewModel : PageViewModelBase
{
	/********************************************************************************
	 *  Fields
	 ********************************************************************************/
	AppConfigService	_Config;
	IEnumerable<IBackend>		_Components;
	string				_BackendName;
	IBackend			_Backend;
	ExtendedObservableCollection<string>	_BackendNames;
	PurgeSettingsViewModel	_PurgeSettings;

	/********************************************************************************
	 *  Properties
	 ********************************************************************************/
	public string BackendName
	{
		get => _BackendName;
		set
		{
			if (value == _BackendName)
				return;
			_BackendName = value;
			RaisePropertyChanged(nameof(BackendName));
			if (_Components != null)
			{
				var backend = _Components.FirstOrDefault(b => b.Name.Equals(value));
				if (backend != null)
					Backend = backend;
			}
		}
	}

	public IBackend Backend
	{
		get => _Backend;
		set
		{
			if (value == _Backend)
				return;

			if (_Backend != null)
				_Backend.SettingsChanged -= OnSettingsChangedInBackend;
			_Backend = value;
			_Backend.UpdateSettings();
			_Backend.SettingsChanged += OnSettingsChangedInBackend;
			RaisePropertyChanged(nameof(Backend));
			SettingsViewModel.SettingsChanged = true;
		}
	}

	private void OnSettingsChangedInBackend(object sender, EventArgs e)
	{
		SettingsViewModel.SettingsChanged = true;
	}

	public ExtendedObservableCollection<string> BackendNames
	{
		get => _BackendNames;
		set
		{
			if (value == _BackendNames)
				return;
			_BackendNames = value;
			RaisePropertyChanged(nameof(BackendNames));
		}
	}

	public PurgeSettingsViewModel PurgeSettings
	{
		get => _PurgeSettings;
		set
		{
			if (value == _PurgeSettings)
				return;
			_PurgeSettings = value;
			RaisePropertyChanged(nameof(PurgeSettings));
		}
	}

	/********************************************************************************
	 *  Constructors
	 ********************************************************************************/
	public BackendConfigurationViewModel()
	{
#if DEBUG
		if (IsInDesignMode)
			return;
#endif
		LoadBackendComponents();
	}

	/// <summary>
	/// Update controls based on config values
	/// </summary>
	/// <param name="config"></param>
	public void Update(AppConfigService config)
	{
		_Config = config;
		if (_Components != null)
		{
			var component = _Components.FirstOrDefault(b => b.Name.Equals(string.IsNullOrEmpty(_Config.BackendName) ? "LocalBackend" : _Config.BackendName));
			if (component != null)
			{
				Backend = component;
				BackendName = component.Name;
			}
		}

		PurgeSettings.Update(config.PurgeSettings);
	}

	/// <summary>
	/// Update config based on control values
	/// </summary>
	/// <param name="config"></param>
	public void Save(AppConfigService config)
	{
		config.BackendName = BackendName;
		Backend?.SaveSettings();

		config.PurgeSettings = PurgeSettings.Save();
	}

	/********************************************************************************
	 *  Functions
	 ********************************************************************************/
	[SuppressMessage("CodeQuality", "esa1004:Call ConfigureAwait(false) on task.", Justification = "This is a core WPF class, need to make sure not to do ConfigureAwait(false)")]
	async void LoadBackendComponents()
	{
#pragma warning disable ESA1002 // Do not use StartNew method to create task.
		await Task.Factory.StartNew(() =>
			{
				// Setting Backends
				// ----------------

				//  Load component dependent (user) settings
				try
				{
					// Load back-ends
					var loader = new BackendLoader();
					if (!loader.DoImport(out var errMessage))
					{
						Logger.Log(LogLevels.Error, "Loading component dependent settings: " + errMessage, LogDestination.DefaultLog);
					}

					_Components = loader.GetAllComponents();

					BackendNames ??= [];
					BackendNames.AddRange(_Components.Where(ps => !ps.Name.Equals("Remote backend server")).Select(ps => ps.Name));
					Update(_Config);
					Application.Current.Dispatcher.Invoke(() => SettingsViewModel.SettingsChanged = false);
				}
				catch (Exception ex)
				{
					Logger.Log(LogLevels.Error, ex, LogDestination.FileAndDefaultLog);
				}
			});
#pragma warning restore ESA1002
	}
}
