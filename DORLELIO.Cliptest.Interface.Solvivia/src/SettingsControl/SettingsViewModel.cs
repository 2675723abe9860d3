namespace DORLELIO.Cliptest.Interface.SOLVIVIA.SettingsControl
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Windows.Forms;
    using System.Windows.Input;
    using DORLELIO.Cliptest.Base.DataTypes.Enums;
    using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
    using DORLELIO.Cliptest.Base.Misc;

    /// <summary>
    /// The settings view model.
    /// </summary>
    public class SettingsViewModel : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// The current <see cref="Settings"/>.
        /// </summary>
        private Settings _settings;

        /// <summary>
        /// Gets the select folder dialog command
        /// </summary>
        public ICommand SelectFolderDialogCommand { get; private set; }

        /// <summary>
        /// Gets or sets the module list path.
        /// </summary>
        public string ModuleListPath
        {
            get
            {
                return this._moduleListPath;
            }

            set
            {
                // PropertyChanged fires only for a real change; string comparison here is by
                // value.
                if (value != this._moduleListPath)
                {
                    this._moduleListPath = value;
                    this.NotifyPropertyChanged();
                }

                // Raised on every assignment, even when the path is unchanged, so settings
                // listeners also hear about a repeated pick of the same folder.
                this.NotifySettingsChanged();
            }
        }

        /// <summary>
        /// The path to the module list.
        /// </summary>
        private string _moduleListPath;

        /// <summary>
        /// Occurs when [settings changed].
        /// </summary>
        public event EventHandler SettingsChanged;

        /// <summary>
        /// Gets or sets the view.
        /// </summary>
        public System.Windows.Controls.UserControl View { get; set; }

        /// <summary>
        /// Notifies the settings changed.
        /// </summary>
        private void NotifySettingsChanged()
        {
            this.SettingsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies that a property changed.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        private void NotifyPropertyChanged([CallerMemberName] string propertyName = "")
        {
            // CallerMemberName supplies the calling property's name, e.g. "ModuleListPath" from
            // its setter.
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// The error.
        /// </summary>
        private string _error;

        /// <summary>
        /// Gets or sets the error.
        /// </summary>
        public string Error
        {
            get
            {
                return this._error;
            }

            set
            {
                if (value != this._error)
                {
                    this._error = value;
                    this.NotifyPropertyChanged();
                }
            }
        }

        // see namings from http://www.codeproject.com/Articles/14548/WPF-and-the-IDataErrorInfo-Interface
#pragma warning disable 1591
        public string this[string columnName]
        {
            get
            {
                // WPF asks this for each bound property; an empty string reports no error.
                return this.validate(columnName);
            }
        }

        private string validate(string properyName)
        {
            string message = string.Empty;
            return message;
        }
#pragma warning restore 1591

        /// <summary>
        /// Gets the current settings.
        /// </summary>
        /// <returns> The current settings </returns>
        public Settings Save()
        {
            // Writes the current ModuleListPath into the settings last stored by the constructor
            // or Update and returns that same object.
            this._settings.PathToModulelist = this.ModuleListPath;
            return this._settings;
        }

        /// <summary>
        /// Update values with new settings.
        /// </summary>
        /// <param name="settings"> The new settings. </param>
        public void Update(Settings settings)
        {
            try
            {
                // Null falls back to defaults. If that throws, it is logged and _settings keeps
                // its previous value.
                this._settings = settings ?? Settings.GetDefaults();
                this.ModuleListPath = this._settings.PathToModulelist;
            }
            catch (Exception e)
            {
                Logger.Log(LogLevels.Fatal, e);
            }
        }

        /// <summary>
        /// Folder select dialog execute handler
        /// </summary>
        /// <param name="parameter"></param>
        private void SelectFolderDialogExecuteHandler(object parameter)
        {
            // The dialog starts at the current path so the user sees the existing choice.
            var dialog = new FolderBrowserDialog
            {
                ShowNewFolderButton = true,
                SelectedPath = ModuleListPath,
                Description = Properties.Resources.SettingsDialogDescriptionModuleList
            };

            // Cancel leaves the path and both change events untouched.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Goes through the property so both change notifications fire.
                ModuleListPath = dialog.SelectedPath;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsViewModel"/> class.
        /// </summary>
        /// <param name="settings">The base loaded settings.</param>
        public SettingsViewModel(Settings settings)
        {
            this.Error = string.Empty;
            SelectFolderDialogCommand = new RelayCommand(this.SelectFolderDialogExecuteHandler);
            // Assigned outside the try, so a failure in GetDefaults here escapes the constructor;
            // the parameterless constructor always takes this default path.
            this._settings = settings ?? Settings.GetDefaults();
            this.Update(settings);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsViewModel"/> class.
        /// </summary>
        public SettingsViewModel()
            : this(null)
        {
        }
    }
}
