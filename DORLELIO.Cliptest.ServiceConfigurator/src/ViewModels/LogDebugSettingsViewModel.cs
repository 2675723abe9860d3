using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Library.Settings;
using System;
using System.IO;
using System.Windows.Forms;
using System.Windows.Input;

namespace DORLELIO.Cliptest.Service.GUI.ViewModels
{
	public partial class LogDebugSettingsViewModel : ViewModelBase
	{
		private string _logPath;
		private LogLevels _minLogLevel;
		private int _maxItemsCount;
		private ICommand _selectPathCommand;
		private ICommand _openLogsFolderCommand;

		/// <summary>
		/// Path to folder where log files are stored.
		/// </summary>
		public string LogPath
		{
			get => _logPath;
			set
			{
				// Skipping equal values avoids redundant notifications and keeps SettingsChanged
				// unset when nothing actually changed.
				if (value == _logPath)
				{
					return;
				}

				_logPath = value;

				RaisePropertyChanged(nameof(LogPath));
				SettingsViewModel.SettingsChanged = true;
			}
		}

		/// <summary>
		/// Minimal level that logger would capture.
		/// </summary>
		public LogLevels MinLogLevel
		{
			get => _minLogLevel;
			set
			{
				if (value == _minLogLevel)
				{
					return;
				}

				_minLogLevel = value;

				RaisePropertyChanged(nameof(MinLogLevel));
				SettingsViewModel.SettingsChanged = true;
			}
		}

		/// <summary>
		/// Maximal number of log in one file.
		/// </summary>
		public int MaxItemsCount
		{
			get => _maxItemsCount;
			set
			{
				if (value == _maxItemsCount)
				{
					return;
				}

				_maxItemsCount = value;

				RaisePropertyChanged(nameof(MaxItemsCount));
				SettingsViewModel.SettingsChanged = true;
			}
		}

		public ICommand SelectPathCommand
		{
			get => _selectPathCommand;
			private set => _selectPathCommand = value;
		}

		private void SelectPath(object _)
		{
			// The dialog opens at the current path, and cancelling leaves LogPath as it was.
			var dialog = new FolderBrowserDialog { SelectedPath = LogPath };
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				LogPath = dialog.SelectedPath;
			}
		}

		private bool CanSelectPath(object arg)
		{
			return true;
		}

		public ICommand OpenLogsFolderCommand
		{
			get => _openLogsFolderCommand;
			private set => _openLogsFolderCommand = value;
		}
		private void OpenLogsFolder(object _)
		{
			Helper.OpenFolderInExplorer(LogPath);
		}

		private bool CanOpenLogsFolder(object arg)
		{
			// The command is enabled only while the folder exists.
			return Directory.Exists(LogPath);
		}

		/// <summary>
		/// Save the changes made in view and returned updated structure.
		/// </summary>
		/// <returns>Data from view.</returns>
		public LogDebugSettings Save()
		{
			return new LogDebugSettings
			{
				LogPath = this.LogPath,
				MinLogLevel = this.MinLogLevel,
				MaxItemsCount = this.MaxItemsCount
			};
		}

		/// <summary>
		/// Updates the current view with updated <see cref="LogDebugSettings"/> values.
		/// </summary>
		/// <param name="setting">New settings.</param>
		public void Update(LogDebugSettings setting)
		{
			// A null setting leaves all current values untouched.
			if (setting == null)
			{
				return;
			}

			// Expanding environment variables lets the stored path hold placeholders. Assigning
			// through the property raises change notification and sets SettingsChanged whenever
			// the loaded value differs.
			LogPath = Environment.ExpandEnvironmentVariables(setting.LogPath);
			if (!Directory.Exists(LogPath))
			{
				try
				{
					// A failed creation is swallowed and the path is kept, so the open-folder
					// command stays disabled until the folder exists.
					Directory.CreateDirectory(LogPath);
				}
				catch (Exception)
				{
					// Ignored.
				}
			}

			MinLogLevel = setting.MinLogLevel;
			MaxItemsCount = setting.MaxItemsCount;
		}

		/// <summary>
		/// Create log settings with default values.
		/// </summary>
		/// <returns>View model with default values.</returns>
		public LogDebugSettingsViewModel Initialize()
		{
			// Any exception from reading the defaults is only logged, and the returned values are
			// used anyway.
			var all = SettingsBase.GetDefaults<LogDebugSettings>(out Exception ex);
			if (ex != null)
			{
				Logger.Log(LogLevels.Warn, ex);
			}

			return new LogDebugSettingsViewModel(all);
		}
	}
}
