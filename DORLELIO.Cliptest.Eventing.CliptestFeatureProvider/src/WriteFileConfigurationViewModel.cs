/*
 * Backs the editor for a write-file action: its properties mirror WriteFileConfiguration under
 * partly different names, and Update fills them while Save builds a new configuration from them.
 * Two commands open Windows Forms dialogs that pick the target folder and the template file,
 * writing the choice back only when the dialog returns OK. Every setter raises PropertyChanged
 * only when the value really changes.
 */
using System.Windows.Forms;
using System.Windows.Input;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using FileInfo = System.IO.FileInfo;

namespace DORLELIO.Cliptest.Eventing.CliptestFeatureProvider.Configuration
{
    /// <summary>
    /// Shows Windows Forms dialogs from its commands, so these must execute on an STA thread such
    /// as the UI thread.
    /// </summary>
    public class WriteFileConfigurationViewModel : ConfigurationViewModelBase
    {
        private string _templatePath;
        /// <summary>
        /// Holds the configuration's Path, the folder that receives the files.
        /// </summary>
        private string _filePath;
        private string _dataPattern;
        /// <summary>
        /// Holds the configuration's FilenamePattern rather than a concrete file name; tokens are
        /// stored as typed.
        /// </summary>
        private string _fileName;
        /// <summary>
        /// Copied to and from MaxFileSizeKiloBytes without any range check.
        /// </summary>
        private int _maxFileSizeKiloBytes;
        private int _maxFilesInFolder;
        private bool _appendToExistingFile;

        public string TemplatePath
        {
            get => _templatePath;
            set
            {
                if (value != _templatePath)
                {
                    _templatePath = value;
                    RaisePropertyChanged("TemplatePath");
                }
            }
        }

        public string FilePath
        {
            get => _filePath;
            set
            {
                if (value != _filePath)
                {
                    _filePath = value;
                    RaisePropertyChanged("FilePath");
                }
            }
        }

        public string DataPattern
        {
            get => _dataPattern;
            set
            {
                if (value != _dataPattern)
                {
                    _dataPattern = value;
                    RaisePropertyChanged("DataPattern");
                }
            }
        }

        public string FileName
        {
            get => _fileName;
            set
            {
                if (value != _fileName)
                {
                    _fileName = value;
                    RaisePropertyChanged("FileName");
                }
            }
        }

        public int MaxFileSizeKiloBytes
        {
            get => _maxFileSizeKiloBytes;
            set
            {
                if (value != _maxFileSizeKiloBytes)
                {
                    _maxFileSizeKiloBytes = value;
                    RaisePropertyChanged("MaxFileSizeKiloBytes");
                }
            }
        }
        public int MaxFilesInFolder
        {
            get => _maxFilesInFolder;
            set
            {
                if (value != _maxFilesInFolder)
                {
                    _maxFilesInFolder = value;
                    RaisePropertyChanged("MaxFilesInFolder");
                }
            }
        }
        public bool AppendToExistingFile
        {
            get => _appendToExistingFile;
            set
            {
                if (value != _appendToExistingFile)
                {
                    _appendToExistingFile = value;
                    RaisePropertyChanged("AppendToExistingFile");
                }
            }
        }

        
        public ICommand SelectFolderDialogCommand { get; private set; }
        private void SelectFolderDialogExecuteHandler(object? parameter)
        {
            // Pre-selects the current FilePath so the dialog opens at the folder already
            // configured; a new folder can be created from it.
            var folderBrowserDialog = new FolderBrowserDialog() { ShowNewFolderButton = true, SelectedPath = this.FilePath, Description = "Select the destination folder" };
            
            // Cancel, or any result other than OK, returns early and keeps FilePath unchanged.
            if (folderBrowserDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            { 
                return;
            }
            
            FilePath = folderBrowserDialog.SelectedPath;
        }
        public ICommand SelectTemplateDialogCommand { get; private set; }
        /// <summary>
        /// The using declaration disposes the dialog when the method returns, on both the cancel
        /// and the OK path.
        /// </summary>
        private void SelectTemplateDialogExecuteHandler(object? parameter)
        {
            using OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = "Select Template Text File";
            // The filter lists every file, whatever its text label says.
            openFileDialog.Filter = "text files|*.*";
            // An empty or null TemplatePath leaves InitialDirectory at the dialog's default;
            // otherwise the dialog opens in the template's folder, so C:/Temp/a.txt opens C:/Temp.
            if (!string.IsNullOrEmpty(TemplatePath))
            {
                openFileDialog.InitialDirectory = new FileInfo(this.TemplatePath).DirectoryName;
            }

            if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
            {
                return;
            }

            TemplatePath = openFileDialog.FileName;
        }
        /// <summary>
        /// The commands are created without a can-execute handler, and both constructors pass
        /// through here.
        /// </summary>
        public WriteFileConfigurationViewModel() : base()
        {
            SelectFolderDialogCommand = new RelayCommand(SelectFolderDialogExecuteHandler);
            SelectTemplateDialogCommand = new RelayCommand(SelectTemplateDialogExecuteHandler);
        }

        public WriteFileConfigurationViewModel(WriteFileConfiguration configuration) : this()
        {
            Update(configuration);
        }

        /// <summary>
        /// Id and Name are not transferred; FileName goes to FilenamePattern and FilePath goes to
        /// Path.
        /// </summary>
        public WriteFileConfiguration Save()
        {
            return new WriteFileConfiguration()
            {
                FilenamePattern = this.FileName,
                MaxFileSizeKiloBytes = this.MaxFileSizeKiloBytes,
                Path =this.FilePath,
                MaxFilesInFolder = this.MaxFilesInFolder,
                AppendToExistingFile = this.AppendToExistingFile,
                TemplatePath = this.TemplatePath,
                DataPattern = this.DataPattern
            };
        }

        public void Update(WriteFileConfiguration configuration)
        {
            // A null configuration is logged at Fatal level to both destinations, and all
            // properties keep their values.
            if (configuration == null)
            {
                Logger.Log(LogLevels.Fatal,
                    "Could not update WriteFileConfigurationViewModel. configuration is null",
                    LogDestination.Both);
                return;
            }
            FileName = configuration.FilenamePattern;
            FilePath = configuration.Path;
            AppendToExistingFile = configuration.AppendToExistingFile;
            MaxFilesInFolder = configuration.MaxFilesInFolder;
            MaxFileSizeKiloBytes = configuration.MaxFileSizeKiloBytes;
            TemplatePath = configuration.TemplatePath;
            DataPattern = configuration.DataPattern;
        }
    }
}
