/*
 * Builds the main window's state around one shared MasterDataViewModel, which the clip positioning
 * and module management pages receive by reference. Init loads the settings, copies the clip
 * display settings into ClipPositioning and calls Connect; once the service confirms the
 * subscription, Communication_ResponseReceived loads the master data. The CSV import fills a
 * temporary master data object and merges it into the shared one. The SAP import reads three
 * files, builds harnesses with their modules and LEDs, and adds a harness's LEDs to the master
 * data when that harness raises ImportRequested. Every change is only marked by HasChanges;
 * nothing is saved until SaveCommand runs.
 */
using System.Windows.Input;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.MasterData.GUI.Logic;
using DORLELIO.Cliptest.Base.Misc.MasterDataReader;
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.MasterData.GUI.Properties;
using System.IO;
using DORLELIO.Cliptest.DataAccess;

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
            // Both pages get the MasterData instance itself, so edits on either page show up on
            // the other and in the grids.
            ClipPositioning = new ClipPositioningViewModel { CurrentMasterData = MasterData };
            ModuleManagement = new ModuleManagementViewModel { CurrentMasterData = MasterData, Modules = new ExtendedObservableCollection<ModuleViewModel>() };
            ModuleManagement.SaveRequested += (s, e) => MasterData.Save();
            // Module management rebuilds its list after each load of the master data, including
            // the load started after subscribing.
            MasterData.Loaded += (s, e) => ModuleManagement.Update();
            Login.UserLoggedIn += (s, e) => ExpertView = true;
            LoginCommand = new RelayCommand(o => Base.GUI.Dialogs.DialogManager.ShowDialog(Login.LoginDialog, MainWindow, null, null), o => true);
            LoadCommand = new RelayCommand(o => MasterData.Load(), o => true);
            SaveCommand = new RelayCommand(o => MasterData.Save(), o => true);
            ImportCommand = new RelayCommand(async o => { await Import(); Base.GUI.Dialogs.DialogManager.ShowDialog(new GridDialogViewModel(Resources.ImportResultDialogMessage, false, ImportResult), MainWindow, null, null); }, o => true);
            // Each run builds a new ClipExchangeViewModel over a new collection holding the
            // current clips, so clips added to MasterData later are not seen until the command
            // runs again; the command is enabled only in expert view.
            ClipExchangeCommand = new RelayCommand(o => { ClipExchange = new ClipExchangeViewModel(new System.Collections.ObjectModel.ObservableCollection<Base.DataTypes.Clip>(MasterData.Clips), Settings); RaisePropertyChanged(nameof(ClipExchange)); }, o => ExpertView);
            CloseCommand = new RelayCommand(o => RaiseRequestClose(), o => true);
            // SAPImport reads these files by index, so this order (ZCrea, ZCrea module, OGC) must
            // be kept.
            SAPImportFiles = new List<SAPImportFileViewModel> { new(Settings.SAPImport, SAPImportFileTypes.ZCrea), new(Settings.SAPImport, SAPImportFileTypes.ZCreaModule), new(Settings.SAPImport, SAPImportFileTypes.OGC) };
            SAPImportCommand = new RelayCommand(o => SAPImport(), o => true);
            // ImportRequested is static, so the handler keeps this instance reachable until
            // Dispose removes it.
            SAPImportHarnessViewModel.ImportRequested += SAPImportHarness_ImportRequested;
            Communication.ResponseReceived += Communication_ResponseReceived;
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
        public ICommand SAPImportCommand { get; }
        /// <summary>The SAP export files: ZCrea (KSK, LIUMF), ZCrea module (KSK, module), OGC (LED, module).</summary>
        public List<SAPImportFileViewModel> SAPImportFiles { get; }
        public ExtendedObservableCollection<SAPImportHarnessViewModel> SAPImportHarnesses { get; } = new ExtendedObservableCollection<SAPImportHarnessViewModel>();

        /// <summary>Loads the settings, subscribes to the service at their ServiceUri and, once subscribed, asks it for its master data.</summary>
        public void Init(bool expertView)
        {
            ExpertView = expertView;
            // Settings must be loaded before the values below are copied from them; Diameter is
            // set before FontSize, and its setter recalculates clip geometry.
            Settings.Load();
            ClipPositioning.Diameter = Settings.ClipPositioning.Diameter;
            ClipPositioning.FontSize = Settings.ClipPositioning.FontSize;
            ClipPositioning.Opacity = Settings.ClipPositioning.Opacity;
            ClipPositioning.ImageLayoutContentType = Settings.ClipPositioning.ContentType;
            ClipPositioning.Background = Settings.ClipPositioning.Background;
            ClipPositioning.Foreground = Settings.ClipPositioning.Foreground;
            Connect();
        }

        /// <summary>Subscribes to the service's hub at the settings' ServiceUri, as the ViewClient's Connect does.</summary>
        public void Connect()
        {
            // A relative or malformed URI shows an error dialog and skips the subscription, so no
            // master data is loaded automatically.
            if (!Uri.IsWellFormedUriString(Settings.ServiceUri, UriKind.Absolute))
            {
                ShowMessageDialog(Resources.StartupServiceUriErrorTitle, Resources.StartupServiceUriErrorMessage);
                return;
            }
            Communication.ServiceUri = Settings.ServiceUri;
            Communication.Subscribe(Environment.MachineName, GetType().Assembly.GetName().Version.ToString(), ClientType.MasterDataManager);
        }

        private void Communication_ResponseReceived(object sender, Base.Events.DataExchangeEventArgs e)
        {
            // Loads only in response to a Subscribe action while subscribed; a response without a
            // DataContainer or for any other action is ignored.
            if (e.DataContainer?.ProcessAction == ProcessActions.Subscribe && Communication.IsSubscribed)
                MasterData.Load();
        }

        /// <summary>Imports the CSV master data files of the import folders into the grids (saved with SaveCommand).</summary>
        public async Task Import()
        {
            var import = new DataImport { TemporaryData = new MasterDataViewModel(), Settings = Settings, Result = ImportResult };
            // The import works on a fresh temporary object, so the grids change only after the
            // whole import has finished.
            await import.ImportFromCsvFiles();
            MasterData.Update(import.TemporaryData.ToMasterData());
            // Flagged so the merged data is kept until SaveCommand writes it.
            MasterData.HasChanges = true;
        }

        /// <summary>Checks the SAP files and reads one harness per ZCrea line: its modules (ZCrea module) with their LEDs (OGC).</summary>
        public void SAPImport()
        {
            // Cleared first, so a failed validation leaves the harness list empty instead of
            // stale.
            SAPImportHarnesses.Clear();
            foreach (var file in SAPImportFiles)
                _ = file[nameof(file.Separator)] + file[nameof(file.FilePath)];
            if (!SAPImportFiles.All(f => f.IsValid))
                return;
            var s = Settings.SAPImport;
            var (process, processModules, leds) = (ReadSAPFile(SAPImportFiles[0]), ReadSAPFile(SAPImportFiles[1]), ReadSAPFile(SAPImportFiles[2]));
            foreach (var row in process)
            {
                // Column names are lowercased because ReadSAPFile lowercases the header; a missing
                // column makes the dictionary indexer throw KeyNotFoundException.
                var ksk = row[s.ZCreaColumnKSK.ToLower()];
                // Example: for KSK A1 with module rows (A1, M1), (A1, M1) and (A1, M2) and OGC
                // rows (M1, 3) and (M1, 5), Distinct yields M1 with LEDs [3, 5] and M2 with none.
                // A non-numeric LED value makes int.Parse throw.
                var modules = processModules.Where(m => m[s.ZCreaModuleColumnKSK.ToLower()] == ksk).Select(m => m[s.ZCreaModuleColumnModule.ToLower()]).Distinct()
                    .Select(m => new SAPImportModuleViewModel { Module = m, LEDNumbers = leds.Where(l => l[s.OGCColumnModule.ToLower()] == m).Select(l => int.Parse(l[s.OGCColumnLED.ToLower()])).ToList() }).ToList();
                // A module without LEDs is invalid and carries an error message naming it; in the
                // example M2 makes the harness invalid, while a harness with no modules counts as
                // valid.
                modules.ForEach(m => (m.IsValid, m.ErrorMessage) = (m.LEDNumbers.Count > 0, m.LEDNumbers.Count > 0 ? null : $"{Resources.SAPImportModuleError} {m.Module}"));
                SAPImportHarnesses.Add(new SAPImportHarnessViewModel { KSK = ksk, LIUMF = row[s.ZCreaColumnLIUMF.ToLower()], Modules = new ExtendedObservableCollection<SAPImportModuleViewModel>(modules), IsValid = modules.All(m => m.IsValid) });
            }
        }

        private static List<Dictionary<string, string>> ReadSAPFile(SAPImportFileViewModel file)
        {
            var lines = File.ReadAllLines(file.FilePath);
            // An empty file has no lines[0] and throws here; header names are matched
            // case-insensitively, but cell values are compared exactly and are not trimmed.
            var columns = lines[0].ToLower().Split(file.Separator);
            // Zip stops at the shorter list, so a row with fewer fields lacks the later keys.
            // GroupBy keeps only the first value when a header name repeats. Blank lines are
            // skipped.
            return lines.Skip(1).Where(l => l.Length > 0).Select(l => columns.Zip(l.Split(file.Separator)).GroupBy(p => p.First).ToDictionary(g => g.Key, g => g.First().Second)).ToList();
        }

        /// <summary>A harness's import adds its modules' LEDs to the master data (saved with SaveCommand).</summary>
        private void SAPImportHarness_ImportRequested(object sender, EventArgs e)
        {
            var harness = (SAPImportHarnessViewModel)sender;
            // One Module is built for each module and LED pair; pairs already present in
            // MasterData.Modules are dropped. ToList runs the filter fully before AddRange changes
            // the collection it reads.
            MasterData.Modules.AddRange(harness.Modules.SelectMany(m => m.LEDNumbers.Select(led => new Module { Number = m.Module, LED = led }))
                .Where(n => !MasterData.Modules.Any(o => o.Number == n.Number && o.LED == n.LED)).ToList());
            MasterData.HasChanges = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // The static and shared events are removed first, so they no longer reach this
                // instance while its children are disposed.
                SAPImportHarnessViewModel.ImportRequested -= SAPImportHarness_ImportRequested;
                Communication.ResponseReceived -= Communication_ResponseReceived;
                MasterData.Dispose();
                ClipPositioning.Dispose();
                ModuleManagement.Dispose();
                ClipExchange?.Dispose();
                Login.Dispose();
            }
            // The base is always called, even when this instance was already disposed.
            base.Dispose(disposing);
        }
    }
}
