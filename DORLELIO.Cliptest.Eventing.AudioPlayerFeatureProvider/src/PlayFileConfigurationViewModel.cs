/*
 * A view model for the play-file action, exposing a WAV path plus commands to browse for it and to
 * preview it. Construction first applies the stored defaults, and the overload then overwrites
 * them. Save and Update turn that one Path value into and out of a PlayFileConfiguration.
 */
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Eventing.Interfaces;
using DORLELIO.Library.Settings;
using System;
using System.IO;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;

namespace DORLELIO.Cliptest.Eventing.AudioPlayerFeatureProvider.Configuration
{
	public class PlayFileConfigurationViewModel : ConfigurationViewModelBase
	{
		private string _path;
		/// <summary>
		/// The change notification is raised only when the value differs, so setting the same path
		/// again does not refresh bindings.
		/// </summary>
		public string Path { get => _path; set { if (value != _path) { _path = value; RaisePropertyChanged(nameof(Path)); } } }
		public ICommand SelectPathCommand { get; private set; }
		private void SelectPath_ExecuteHandler(object parameter)
		{
			try
			{
				using (OpenFileDialog openFileDialog = new OpenFileDialog())
				{
					// The dialog opens in the folder of the current file. A malformed path makes
					// FileInfo throw, and the catch below logs it.
					if (!string.IsNullOrEmpty(Path)) openFileDialog.InitialDirectory = new FileInfo(Path).DirectoryName;
					openFileDialog.Title = "Select WAV File";
					openFileDialog.Filter = "WAV files|*.wav";
					// Cancelling leaves Path as it was.
					if (openFileDialog.ShowDialog() != DialogResult.OK) return;
					Path = openFileDialog.FileName;
				}
			}
			catch (Exception e) { Logger.Log(LogLevels.Error, e); }
		}
		private bool SelectPath_CanExecuteHandler(object parameter)
		{
			return true;
		}
		public ICommand PlayFileCommand { get; private set; }
		private void PlayFileCommand_ExecuteHandler(object parameter)
		{
			try
			{
				// Play loads the file and plays it on another thread. A missing or non-WAV file
				// throws here and is only logged.
				SoundPlayer soundPlayer = new SoundPlayer(Path);
				soundPlayer.Play();
			}
			catch (Exception e) { Logger.Log(LogLevels.Error, e); }
		}
		private bool PlayFileCommand_CanExecuteHandler(object parameter)
		{
			return true;
		}
		public PlayFileConfigurationViewModel()
		{
			SelectPathCommand = new RelayCommand(new Action<object>(SelectPath_ExecuteHandler), new Func<object, bool>(SelectPath_CanExecuteHandler));
			PlayFileCommand = new RelayCommand(new Action<object>(PlayFileCommand_ExecuteHandler), new Func<object, bool>(PlayFileCommand_CanExecuteHandler));
			// Defaults are loaded before any configuration is passed in. If that fails, the error
			// is logged and Update receives whatever came back.
			var configuration = SettingsBase.GetDefaults<PlayFileConfiguration>(out Exception ex);
			if (ex != null) Logger.Log(LogLevels.Error, ex, LogDestination.All);
			Update(configuration);
		}
		public PlayFileConfigurationViewModel(PlayFileConfiguration configuration) : this()
		{
			// This runs after the defaults set by this(), so a non-null configuration wins.
			Update(configuration);
		}
		public PlayFileConfiguration Save()
		{
			return new PlayFileConfiguration()
			{
				Path = this.Path
			};
		}
		public void Update(PlayFileConfiguration configuration)
		{
			// A null configuration keeps the current Path, whether that is a default or an earlier
			// value.
			if (configuration == null) { Logger.Log(LogLevels.Error, $"Could not update PlayFileConfigurationViewModel. configuration is null", LogDestination.All); return; }
			this.Path = configuration.Path;
		}
	}
}
