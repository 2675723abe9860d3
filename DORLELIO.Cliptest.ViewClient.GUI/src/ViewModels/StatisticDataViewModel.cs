/*
 * Holds the statistic and clip-log export settings shown in a settings view, and moves them to and
 * from a TestParameters object. Update loads the values from settings. It fills an empty export
 * directory with a default folder under the common application data path and creates directories
 * that do not exist, while Save writes six values back. Each hand-written setter raises a change
 * notification only when the value differs, and all of them except the tooltip and license setters
 * also set the shared SettingsViewModel.SettingsChanged flag. SelectPath lets the view pick a
 * folder for a string property named by the command parameter, then writes the result back through
 * that property's setter.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.ViewClient.GUI.Properties;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    /// <summary>
    /// ViewModel for view <see cref="Views.TestView"/>
    /// </summary>
    public class StatisticDataViewModel : ViewModelBase
    {
        #region Fields

        /// <summary>
        /// Backing fields for the properties below; they are read and written only through those
        /// properties, so that notifications and the settings-changed flag stay in step.
        /// </summary>
        private ExportDestinations testDataDestination;

        private bool enableExportToXMLFile;
        private string xMLExportDirectory;
        private bool enableExportToCSVFile;
        private string cSVExportDirectory;
        /// <summary>
        /// Null while reporting is licensed; holds the resource text explaining the restriction
        /// after the license flag changes to false.
        /// </summary>
        private string enableClipLogToolTip;
        private bool isReportingLicensed;
        private ExportDestinations clipLogDestination;

        #endregion
        
        #region Properties

        /// <summary>
        /// Gets or sets test data destination for the generated file
        /// </summary>
        public ExportDestinations TestDataDestination
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => testDataDestination;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // The equality guard keeps repeated assignments of the same value from raising
                // notifications or marking the settings as changed.
                if (value != testDataDestination)
                {
                    testDataDestination = value;
                    RaisePropertyChanged(nameof(TestDataDestination));
                    // Marking the settings as changed here also fires when Update copies a
                    // differing value in from settings, not only when the user edits it.
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets export enabled
        /// </summary>
        public bool EnableExportToXMLFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => enableExportToXMLFile;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != enableExportToXMLFile)
                {
                    enableExportToXMLFile = value;
                    RaisePropertyChanged(nameof(EnableExportToXMLFile));
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets XML export directory
        /// </summary>
        public string XMLExportDirectory
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => xMLExportDirectory;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != xMLExportDirectory)
                {
                    xMLExportDirectory = value;
                    RaisePropertyChanged(nameof(XMLExportDirectory));
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets XML export directory button proberty name
        /// </summary>
        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        public string XMLExportPropertyName => nameof(XMLExportDirectory);

        /// <summary>
        /// Gets or sets export enabled
        /// </summary>
        public bool EnableExportToCSVFile
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => enableExportToCSVFile;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != enableExportToCSVFile)
                {
                    enableExportToCSVFile = value;
                    RaisePropertyChanged(nameof(EnableExportToCSVFile));
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets CSV export directory
        /// </summary>
        public string CSVExportDirectory
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => cSVExportDirectory;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != cSVExportDirectory)
                {
                    cSVExportDirectory = value;
                    RaisePropertyChanged(nameof(CSVExportDirectory));
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets CSV export directory button proberty name
        /// </summary>
        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        public string CSVExportPropertyName => nameof(CSVExportDirectory);

        /// <summary>
        /// Gets tooltip text for the reporting feature capability
        /// </summary>
        public string EnableClipLogToolTip
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => enableClipLogToolTip;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Unlike the other setters, this does not set SettingsChanged, because the tooltip
                // is derived state and is not saved.
                if (value != enableClipLogToolTip)
                {
                    enableClipLogToolTip = value;
                    RaisePropertyChanged(nameof(EnableClipLogToolTip));
                }
            }
        }

        /// <summary>
        /// Gets state if the reporting feature is supported by the license
        /// </summary>
        public bool IsReportingLicensed
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => isReportingLicensed;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != isReportingLicensed)
                {
                    isReportingLicensed = value;

                    // The license flag is not copied by Save, and changing it does not mark the
                    // settings as changed.
                    RaisePropertyChanged(nameof(IsReportingLicensed));

                    // Because this runs only inside the change guard, the tooltip is recomputed
                    // only when the flag actually flips: true clears it to null, and false loads
                    // the resource text.
                    EnableClipLogToolTip = IsReportingLicensed ? null : Resources.SettingsProcessingSettingsClipEnableClipLogToolTip;
                }
            }
        }

        /// <summary>
        /// Gets or sets destination for the writing clip log
        /// </summary>
        public ExportDestinations ClipLogDestination
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get => clipLogDestination;

            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                if (value != clipLogDestination)
                {
                    clipLogDestination = value;
                    RaisePropertyChanged(nameof(ClipLogDestination));
                    SettingsViewModel.SettingsChanged = true;
                }
            }
        }

        /// <summary>
        /// Gets the command SelectPath.
        /// </summary>
        [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
        public ICommand SelectPathCommand { get; private set; }

        #endregion

        #region Command methods

        /// <summary>
        /// Open FolderBrowserDialog.
        /// </summary>
        /// <param name="parameter"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SelectPath(object parameter)
        {
            // Every exception, including one from reflection, the dialog or a property setter, is
            // caught and logged at Error level, so a failed selection leaves the property as it
            // was and does not propagate to the view.
            try
            {
                string propertyname;

                // A null parameter and an empty string both log the same missing-parameter trace,
                // and neither opens a dialog.
                if (parameter is null)
                {
                    Logger.Log(LogLevels.Trace, Resources.SettingsProcessingSettingsClipErrorMissingParameter);
                }
                else
                {
                    propertyname = parameter.ToString();

                    if (!string.IsNullOrEmpty(propertyname))
                    {
                        // The lookup is case-sensitive and finds only public instance properties
                        // of this type, so "XMLExportDirectory" resolves but "xmlexportdirectory"
                        // returns null and takes the unknown-parameter branch.
                        PropertyInfo prop = typeof(StatisticDataViewModel).GetProperty(propertyname);

                        if (prop != null)
                        {
                            FolderBrowserDialog folderdialog = new FolderBrowserDialog();

                            // Seeds the dialog with the current path; a property whose value is
                            // not a string gives null here.
                            folderdialog.SelectedPath = prop.GetValue(this) as string;

                            DialogResult res = folderdialog.ShowDialog();

                            // Cancelling or closing the dialog leaves the property unchanged.
                            if (res == DialogResult.OK)
                            {
                                // Writing through reflection still runs the property's setter, so
                                // choosing a new folder raises PropertyChanged and sets
                                // SettingsChanged. Choosing the same folder does neither. A
                                // property that is not of type string makes SetValue throw, and
                                // that is caught below.
                                prop.SetValue(this, folderdialog.SelectedPath);
                            }
                        }
                        else
                        {
                            Logger.Log(LogLevels.Trace, Resources.SettingsProcessingSettingsClipErrorUnknownParameter);
                        }
                    }
                    else
                    {
                        Logger.Log(LogLevels.Trace, Resources.SettingsProcessingSettingsClipErrorMissingParameter);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Log(LogLevels.Error, ex);
            }
        }

        /// <summary>
        /// Always allows to execute the SelectPath command.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private bool CanSelectPath(object parameter)
        {
            return true;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Saves data to settings
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Save(TestParameters settings)
        {
            // Copies the same six values that Update reads; the license flag and tooltip stay in
            // the view model only.
            settings.ClipLogDestination = ClipLogDestination;
            settings.TestdataDestination = TestDataDestination;
            settings.EnableExportToXMLFile = EnableExportToXMLFile;
            settings.XMLDirectoryPath = XMLExportDirectory;
            settings.EnableExportToCSVFile = EnableExportToCSVFile;
            settings.CSVDirectoryPath = CSVExportDirectory;
        }

        /// <summary>
        /// Updates viewmodel data with corresponding settings
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(TestParameters settings)
        {
            bool dirNotExist;

            // Assigning through the properties rather than the fields means each value that
            // differs from the current one raises a notification and sets SettingsChanged.
            ClipLogDestination = settings.ClipLogDestination;
            TestDataDestination = settings.TestdataDestination;
            EnableExportToXMLFile = settings.EnableExportToXMLFile;

            // A null or empty stored path falls back to CommonApplicationData combined with a
            // fixed folder name, the application name and "StatisticFiles". The stored settings
            // themselves are not changed until Save runs.
            XMLExportDirectory = string.IsNullOrEmpty(settings.XMLDirectoryPath)
                                 ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                                @"Example Partner",
                                                Resources.ApplicationName,
                                                @"StatisticFiles")
                                 : settings.XMLDirectoryPath;

            // The path is assigned to the property first because this existence check and the
            // create call below read it back from the property.
            dirNotExist = !Directory.Exists(XMLExportDirectory);

            if (dirNotExist)
            {
                // A failure to create the directory, for example from missing permissions or an
                // invalid path, is logged at Fatal level. Update still continues with the CSV
                // settings, and the unusable path stays in the property.
                try
                {
                    Directory.CreateDirectory(XMLExportDirectory);
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Fatal, ex);
                }
            }

            EnableExportToCSVFile = settings.EnableExportToCSVFile;

            // Uses the same default folder as the XML export, so with both paths empty the two
            // exports point to one directory. In that case the existence check below finds the
            // directory the XML step has already created.
            CSVExportDirectory = string.IsNullOrEmpty(settings.CSVDirectoryPath)
                                     ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                                                    @"Example Partner",
                                                    Resources.ApplicationName,
                                                    @"StatisticFiles")
                                     : settings.CSVDirectoryPath;

            if (!Directory.Exists(CSVExportDirectory))
            {
                try
                {
                    Directory.CreateDirectory(CSVExportDirectory);
                }
                catch (Exception ex)
                {
                    Logger.Log(LogLevels.Fatal, ex);
                }
            }
        }

        #endregion
    }
}
