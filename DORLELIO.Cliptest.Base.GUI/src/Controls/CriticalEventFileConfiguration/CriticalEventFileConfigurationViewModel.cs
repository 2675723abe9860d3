/*
 * Holds the editable settings for exporting critical events to files. Update copies them in from a
 * CriticalEventsFileSettings, and Save writes them out again as a new instance. Each property
 * raises PropertyChanged only when its value actually changes. SelectPathCommand takes a property
 * name as its parameter, looks that property up by reflection, opens a folder browser seeded with
 * the property's current value and writes the chosen folder back on OK. Only the settings
 * constructor creates the command; the parameterless one leaves it null.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Input;

using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.Base.GUI.Controls.CriticalEventFileConfiguration
{
    public class CriticalEventFileConfigurationViewModel : ViewModelBase
    {
        private bool _enableExportToFile;
        public bool EnableExportToFile
        {
            get => _enableExportToFile;
            set
            {
                // Equal assignments are skipped, so PropertyChanged is not raised for no-op sets;
                // the other setters follow the same pattern, with strings compared by value.
                if (value != _enableExportToFile)
                {
                    _enableExportToFile = value;
                    RaisePropertyChanged(nameof(EnableExportToFile));
                }
            }
        }
        private string _filePath;
        public string FilePath
        {
            get => _filePath;
            set
            {
                if (value != _filePath)
                {
                    _filePath = value;
                    RaisePropertyChanged(nameof(FilePath));
                }
            }
        }
        private string _fileName;
        public string FileName
        {
            get => _fileName;
            set
            {
                if (value != _fileName)
                {
                    _fileName = value;
                    RaisePropertyChanged(nameof(FileName));
                }
            }
        }
        private string _linePattern;
        public string LinePattern
        {
            get => _linePattern;
            set
            {
                if (value != _linePattern)
                {
                    _linePattern = value;
                    RaisePropertyChanged(nameof(LinePattern));
                }
            }
        }
        private int _maxFileCount;
        public int MaxFileCount
        {
            get => _maxFileCount;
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
        /// Returns the text "FilePath", which a view can pass as the command parameter so the
        /// folder picker targets FilePath.
        /// </summary>
        public string ExportPropertyName => nameof(FilePath);

        public ICommand SelectPathCommand { get; private set; }

        private void SelectPathCommand_ExecuteHandler(object parameter)
        {
            try
            {
                // Any object is accepted and its ToString text is used as the property name, so a
                // null and an empty parameter both end here.
                string propertyName = parameter?.ToString();
                if (string.IsNullOrEmpty(propertyName))
                {
                    Logger.Log(LogLevels.Error, "Empty parameter for SelectPathCommand");
                    return;
                }

                // GetProperty matches public properties by exact, case-sensitive name and returns
                // null for an unknown name; any public property can be targeted, for example
                // "FileName".
                PropertyInfo propertyInfo = typeof(CriticalEventFileConfigurationViewModel).GetProperty(propertyName);
                if (propertyInfo == null)
                {
                    Logger.Log(LogLevels.Error, "Invalid parameter for SelectPathCommand");
                    return;
                }

                // For a non-string property such as MaxFileCount, the cast gives null, and the
                // SetValue below throws; the catch then logs the exception.
                FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog()
                {
                    SelectedPath = (propertyInfo.GetValue(this) as string)
                };

                if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
                {
                    propertyInfo.SetValue(this, folderBrowserDialog.SelectedPath);
                }
            }
            catch (Exception ex)
            {
                // Every exception is logged at Fatal and swallowed, so executing the command never
                // throws to the caller.
                Logger.Log(LogLevels.Fatal, ex);
            }
        }
        /// <summary>
        /// Always true, so the command is never disabled.
        /// </summary>
        private bool SelectPathCommand_CanExecuteHandler(object parameter)
        {
            return true;
        }

        /// <summary>
        /// SelectPathCommand stays null here and every field keeps its default value.
        /// </summary>
        public CriticalEventFileConfigurationViewModel() : base()
        { }

        public CriticalEventFileConfigurationViewModel(CriticalEventsFileSettings criticalEventsFileSettings)
        {
            SelectPathCommand = new RelayCommand(SelectPathCommand_ExecuteHandler, SelectPathCommand_CanExecuteHandler);
            Update(criticalEventsFileSettings);
        }

        /// <summary>
        /// Assigns through the property setters so bound views are notified of changed values; a
        /// null argument throws NullReferenceException on the first access.
        /// </summary>
        public void Update(CriticalEventsFileSettings criticalEventsFileSettings)
        {
            EnableExportToFile = criticalEventsFileSettings.Enabled;
            FilePath = criticalEventsFileSettings.FilePath;
            FileName = criticalEventsFileSettings.FileNamePattern;
            LinePattern = criticalEventsFileSettings.LinePattern;
            MaxFileCount = criticalEventsFileSettings.MaxFiles;
        }

        /// <summary>
        /// Builds a fresh object instead of changing the one given to Update; FileName maps to
        /// FileNamePattern and MaxFileCount to MaxFiles.
        /// </summary>
        public CriticalEventsFileSettings Save()
        {
            return new CriticalEventsFileSettings()
            {
                Enabled = EnableExportToFile,
                FilePath = FilePath,
                FileNamePattern = FileName,
                LinePattern = LinePattern,
                MaxFiles = MaxFileCount,
            };
        }
    }
}
