using System.Windows.Input;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.MasterData.GUI.Logic;
using DORLELIO.Cliptest.Base.Misc.MasterDataReader;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    /// <summary>
    /// The main window: the master data grids, the clip positioning, module management and clip exchange pages working
    /// on the same master data, the settings pages and the CSV import.
    /// </summary>
    public class MainViewModel : PageViewModelBase
    {
        private bool _popupIsShown;

        public MainViewModel()
        {
            ClipPositioning = new ClipPositioningViewModel { CurrentMasterData = MasterData };
            ModuleManagement = new ModuleManagementViewModel { CurrentMasterData = MasterData, Modules = new ExtendedObservableCollection<ModuleViewModel>() };
            ModuleManagement.SaveRequested += (s, e) => MasterData.Save();
            MasterData.Loaded += (s, e) => ModuleManagement.Update();
            Login.UserLoggedIn += (s, e) => ExpertView = true;
            LoginCommand = new RelayCommand(o => Base.GUI.Dialogs.DialogManager.ShowDialog(Login.LoginDialog, MainWindow, null, null), o => true);
            LoadCommand = new RelayCommand(o => MasterData.Load(), o => true);
            SaveCommand = new RelayCommand(o => MasterData.Save(), o => true);
            ImportCommand = new RelayCommand(o => Import(), o => true);
            ClipExchangeCommand = new RelayCommand(o => ClipExchange = new ClipExchangeViewModel(new System.Collections.ObjectModel.ObservableCollection<Base.DataTypes.Clip>(MasterData.Clips), Settings), o => ExpertView);
            CloseCommand = new RelayCommand(o => RaiseRequestClose(), o => true);
        }

        public MasterDataViewModel MasterData { get; } = new MasterDataViewModel();
        public SettingsViewModel Settings { get; } = new SettingsViewModel();
        public ClipPositioningViewModel ClipPositioning { get; }
        public ModuleManagementViewModel ModuleManagement { get; }
        public ClipExchangeViewModel ClipExchange { get; private set; }
        /// <summary>The login switches the editor to its expert view.</summary>
        public LoginViewModel Login { get; } = new LoginViewModel();
        public List<ImportedInformation> ImportResult { get; } = new List<ImportedInformation>();

        public bool PopupIsShown
        {
            get => _popupIsShown;
            set { _popupIsShown = value; RaisePropertyChanged(nameof(PopupIsShown)); }
        }

        public ICommand LoadCommand { get; }
        public ICommand SaveCommand { get; }
        public ICommand ImportCommand { get; }
        public ICommand ClipExchangeCommand { get; }
        public ICommand CloseCommand { get; }
        public ICommand LoginCommand { get; }

        /// <summary>Loads the settings and asks the service for its master data.</summary>
        public void Init(bool expertView)
        {
            ExpertView = expertView;
            Settings.Load();
            ClipPositioning.Diameter = Settings.ClipPositioning.Diameter;
            ClipPositioning.FontSize = Settings.ClipPositioning.FontSize;
            ClipPositioning.Opacity = Settings.ClipPositioning.Opacity;
            ClipPositioning.ImageLayoutContentType = Settings.ClipPositioning.ContentType;
            ClipPositioning.Background = Settings.ClipPositioning.Background;
            ClipPositioning.Foreground = Settings.ClipPositioning.Foreground;
            MasterData.Load();
        }

        /// <summary>Imports the CSV master data files of the import folders into the grids (saved with SaveCommand).</summary>
        public async Task Import()
        {
            var import = new DataImport { TemporaryData = new MasterDataViewModel(), Settings = Settings, Result = ImportResult };
            await import.ImportFromCsvFiles();
            MasterData.Update(import.TemporaryData.ToMasterData());
            MasterData.HasChanges = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                MasterData.Dispose();
                ClipPositioning.Dispose();
                ModuleManagement.Dispose();
                ClipExchange?.Dispose();
                Login.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
