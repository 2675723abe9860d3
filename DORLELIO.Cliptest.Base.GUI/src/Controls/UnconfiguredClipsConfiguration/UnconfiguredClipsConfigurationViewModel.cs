/*
 * Holds the editable state of the unconfigured-clips settings for a bound view. Update copies an
 * UnconfiguredClipsSettings object into six notifying properties, the view edits them, and Save
 * packs the current values into a new settings object. Each setter raises PropertyChanged only
 * when the value differs, so calling Update with unchanged values sends no notifications.
 * SelectPathCommand takes a property name as its parameter, opens a folder dialog seeded from that
 * property, and writes the chosen folder back through reflection. Only the constructor that takes
 * settings creates the command.
 */
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using System;
using System.Windows.Input;
using System.Reflection;
using System.Windows.Forms;

namespace DORLELIO.Cliptest.Base.GUI.Controls.UnconfiguredClipsConfiguration
{
	public class UnconfiguredClipsConfigurationViewModel : ViewModelBase
	{

        /// <summary>
        /// Backing fields for the bound properties, written only through the property setters so
        /// that each change is announced.
        /// </summary>
        private bool _enableCheckForUnconfiguredClips;
        private bool _enableExportToFile;
        private string _filePath;
        private string _fileName;
        private string _linePattern;
        private int _maxFileCount;

        public bool EnableCheckForUnconfiguredClips
        {
            get
            {
                return _enableCheckForUnconfiguredClips;
            }
            set
            {
                // Comparing first keeps a repeated assignment, such as Update with the same
                // settings, from raising a change notification.
                if (value != _enableCheckForUnconfiguredClips)
                {
                    _enableCheckForUnconfiguredClips = value;
                    RaisePropertyChanged(nameof(EnableCheckForUnconfiguredClips));
                }
            }
        }

        public bool EnableExportToFile
        {
            get
            {
                return _enableExportToFile;
            }
            set
            {
                if (value != _enableExportToFile)
                {
                    _enableExportToFile = value;
                    RaisePropertyChanged(nameof(EnableExportToFile));
                }
            }
        }

        public string FilePath
        {
            get
            {
                return _filePath;
            }
            set
            {
                // String inequality compares content, so assigning equal text from another string
                // instance raises nothing.
                if (value != _filePath)
                {
                    _filePath = value;
                    RaisePropertyChanged(nameof(FilePath));
                }
            }
        }

        public string FileName
        {
            get
            {
                return _fileName;
            }
            set
            {
                if (value != _fileName)
                {
                    _fileName = value;
                    RaisePropertyChanged(nameof(FileName));
                }
            }
        }

        public string LinePattern
        {
            get
            {
                return _linePattern;
            }
            set
            {
                if (value != _linePattern)
                {
                    _linePattern = value;
                    RaisePropertyChanged(nameof(LinePattern));
                }
            }
        }

        public int MaxFileCount
        {
            get
            {
                return _maxFileCount;
            }
            set
            {
                if (value != _maxFileCount)
                {
                    _maxFileCount = value;
                    RaisePropertyChanged(nameof(MaxFileCount));
                }
            }
        }

        /// <summary>
        /// Its value is the name of the FilePath property, which is the kind of parameter
        /// SelectPathCommand resolves by reflection.
        /// </summary>
        public string ExportPropertyName => "FilePath";

        public ICommand SelectPathCommand { get; private set; }

        /// <summary>
        /// Resolves the property named by the parameter, shows a folder dialog starting at that
        /// property's current value, and on OK stores the selected folder into it. For example, the
        /// parameter "FilePath" with a chosen folder sets FilePath and raises its change
        /// notification.
        /// </summary>
        private void SelectPathCommand_ExecuteHandler(object parameter)
        {
            try
            {
                string? commandParameter = parameter?.ToString();

                // A null parameter also ends up here, because the null-conditional ToString yields
                // null.
                if (string.IsNullOrEmpty(commandParameter))
                {
                    Logger.Log(LogLevels.Error, "Empty parameter for SelectPathCommand", LogDestination.LogFile);

                    return;
                }

                // GetProperty matches a public property by exact, case-sensitive name and returns
                // null for an unknown name.
                System.Reflection.PropertyInfo? property = typeof(UnconfiguredClipsConfigurationViewModel).GetProperty(commandParameter);

                if (property == null)
                {
                    Logger.Log(LogLevels.Error, "Invalid parameter for SelectPathCommand", LogDestination.LogFile);

                    return;
                }

                // A non-string property value becomes null through the as cast, so the dialog then
                // opens without a preset folder.
                System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog
                {
                    SelectedPath = property.GetValue(this) as string 
                };

                // Cancelling the dialog leaves the property unchanged.
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    property.SetValue(this, dialog.SelectedPath);
                }
            }
            catch (Exception exception)
            {
                // Any exception from the reflection calls or the dialog is logged here and not
                // rethrown, for example setting a string on a property of another type or on one
                // without a setter.
                Logger.Log(LogLevels.Fatal, exception, LogDestination.LogFile);
            }
        }

        private bool SelectPathCommand_CanExecuteHandler(object parameter)
        {
            return true;
        }

        public UnconfiguredClipsConfigurationViewModel()
        {
           
        }

        public UnconfiguredClipsConfigurationViewModel(UnconfiguredClipsSettings? settings)
        {
            // The command is created before Update so that it exists even when settings is null.
            SelectPathCommand = new RelayCommand(SelectPathCommand_ExecuteHandler, SelectPathCommand_CanExecuteHandler);
            Update(settings);
        }

        public void Update(UnconfiguredClipsSettings? settings)
		{
            // With null settings, every property keeps its current value, which right after
            // construction is the type default.
            if (settings == null)
            {
                return;
            }

            // Assigning through the properties rather than the fields lets a bound view refresh
            // each value that changes.
            EnableExportToFile = settings.CreateFileEnabled;
            EnableCheckForUnconfiguredClips = settings.CheckUnconfiguredClipsEnabled;
            FilePath = settings.FilePath;
            FileName = settings.FileNamePattern;
            LinePattern = settings.LinePattern;
            MaxFileCount = settings.MaxFiles;
        }

        /// <summary>
        /// Builds a fresh settings object from the current values. The view model keeps no
        /// reference to the object passed to Update, so edits reach the caller only through this
        /// result.
        /// </summary>
        public UnconfiguredClipsSettings Save()
        {
            return new UnconfiguredClipsSettings
            {
                CreateFileEnabled = EnableExportToFile,
                CheckUnconfiguredClipsEnabled = EnableCheckForUnconfiguredClips,
                FilePath = FilePath,
                FileNamePattern = FileName,
                LinePattern = LinePattern,
                MaxFiles = MaxFileCount
            };
        }
    }
}
