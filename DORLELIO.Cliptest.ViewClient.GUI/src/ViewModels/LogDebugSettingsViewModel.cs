/*
 * Backs the log and debug settings page: log folder, minimum log level and maximum item count,
 * plus two view flags. The setters for the three saved values set the shared
 * SettingsViewModel.SettingsChanged flag after notifying, while HasDefaultValues and ExpertView
 * only notify. Save packs the current values into a LogDebugSettings object. Update copies one in,
 * tries to create the folder and pushes level and path to Logger, and the parameterless Update
 * reapplies the current values the same way.
 */
using Forms = System.Windows.Forms;

using System;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.Misc;
using System.IO;
using System.Windows.Controls;
using System.Windows;
using System.Diagnostics;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.Controls;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using Configs = DORLELIO.Cliptest.Base.DataTypes.Configs;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public partial class LogDebugSettingsViewModel : ViewModelBase
    {
        private string _logPath;
        public string LogPath
        {
            get => _logPath; 
            set
            {
                bool isChanged = value != _logPath;
                if (!isChanged)
                    return;
                _logPath = value;
                RaisePropertyChanged();
                // Marks the settings as changed. Because this sits after the early return, only a
                // differing value sets it, and that includes values arriving through Update.
                SettingsViewModel.SettingsChanged = true;
            }
        }

        private LogLevels _minLogLevel;
        public LogLevels MinLogLevel
        {
            get => _minLogLevel; 
            set
            {
                bool isChanged = value != _minLogLevel;
                if (!isChanged)
                    return;
                _minLogLevel = value;
                RaisePropertyChanged();
                SettingsViewModel.SettingsChanged = true;
            }
        }

        private int _maxItemsCount;
        public int MaxItemsCount
        {
            get => _maxItemsCount;
            set
            {
                bool isChanged = value != _maxItemsCount;
                if (!isChanged)
                    return;
                _maxItemsCount = value;
                RaisePropertyChanged();
                SettingsViewModel.SettingsChanged = true;
            }
        }

        private bool _hasDefaultValues;
        public bool HasDefaultValues
        {
            get => _hasDefaultValues; 
            set
            {
                bool isChanged = value != _hasDefaultValues;
                if (!isChanged)
                    return;
                _hasDefaultValues = value;
                RaisePropertyChanged();
            }
        }

        private bool _expertView;
        public bool ExpertView
        {
            get => _expertView;
            set
            {
                bool isChanged = value != _expertView;
                if (!isChanged)
                    return;
                _expertView = value;
                RaisePropertyChanged();
            }
        }

        public ICommand SelectPathCommand { get; private set; }

        private void ExecuteSelectPath(object p)
        {
            // The dialog opens at the current log path, and cancelling leaves the path unchanged.
            var dlg = new Forms.FolderBrowserDialog()
            {
                SelectedPath = LogPath
            };
            if (dlg.ShowDialog() != Forms.DialogResult.OK)
                return;
            // Goes through the property setter, so a newly chosen folder raises notification and
            // flags the settings as changed.
            LogPath = dlg.SelectedPath;
        }
        private bool CanExecuteSelectPath(object p)
        {
            return true;
        }

        public ICommand OpenLogsFolderCommand { get; private set; }

        private void ExecuteOpenLogsFolder(object p)
        {
            Helper.OpenFolderInExplorer(LogPath);
        }

        private bool CanExecuteOpenLogsFolder(object p)
        {
            // The command is disabled while the folder is missing on disk, which is rechecked
            // whenever command availability is queried.
            return Directory.Exists(LogPath);
        }

        public Configs.LogDebugSettings Save()
        {
            // This entry goes only to the file destination.
            Logger.Log(LogLevels.Debug, "Saving log and debug settings", LogDestination.File);
            Configs.LogDebugSettings setting = new Configs.LogDebugSettings()
            {
                LogPath = LogPath,
                MinLogLevel = MinLogLevel,
                MaxItemsCount = MaxItemsCount
            };
            return setting;
        }

        public void Update(Configs.LogDebugSettings setting)
        {
            LogPath = setting.LogPath;
            // Tries to create a missing folder. Any exception from creation is swallowed, so
            // Update carries on and still hands the path to Logger even when the folder could not
            // be made.
            if (!Directory.Exists(LogPath))
            {
                try
                {
                    Directory.CreateDirectory(LogPath);
                } catch (Exception)
                {
                };

            }
            MinLogLevel = setting.MinLogLevel;
            MaxItemsCount = setting.MaxItemsCount;
            // Logger is configured after the fields are assigned, so it gets the values just
            // copied in, in the order level and then path.
            Logger.SetLogLevel(MinLogLevel);
            Logger.SetLogPath(LogPath);
        }

        public void Update()
        {
            var setting = new Configs.LogDebugSettings()
            {
                LogPath = LogPath,
                MinLogLevel = MinLogLevel,
                MaxItemsCount = MaxItemsCount
            };
            // Rebuilds a settings object from the current fields so that folder creation and the
            // Logger calls run again. The property assignments inside compare equal and raise no
            // notifications.
            Update(setting);
        }
    }
}
