/*
 * Edits one module number together with the LED entries grouped under it. The grouping constructor
 * builds one ModuleDataViewModel per master data Module that shares the group key, and Save turns
 * each entry back into a Module carrying the current Number. Changes to Number, and validation
 * requests from entries made by that constructor, are passed on through this object's
 * ValidationRequested, so a subscriber can re-check the modules. The error and hint properties
 * hold the result of that check for display.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    /// <summary>A module of the master data: its number and its LED entries (one master data Module each).</summary>
    public class ModuleViewModel : PageViewModelBase
    {
        private readonly MasterDataViewModel _masterData;
        /// <summary>
        /// A new module starts with the resource's default number rather than null.
        /// </summary>
        private string _number = Properties.Resources.ModulesDefaultModuleNumber;
        private bool _errorOccured;
        private string _errorMessage;
        private bool _hintAvailable;
        private string _hintMessage;

        public ModuleViewModel(MasterDataViewModel masterData) => _masterData = masterData;

        public ModuleViewModel(IGrouping<string, Module> modules, MasterDataViewModel masterData) : this(masterData)
        {
            // Assigning the field skips the Number setter's notifications while the object is
            // still being built.
            _number = modules.Key;
            foreach (var module in modules)
            {
                var data = new ModuleDataViewModel();
                data.Update(module);
                data.ValidationRequested += (s, e) => RaiseValidationRequested();
                Data.Add(data);
            }
        }

        public ExtendedObservableCollection<ModuleDataViewModel> Data { get; } = new ExtendedObservableCollection<ModuleDataViewModel>();

        public string Number
        {
            get => _number;
            set
            {
                if (value == _number) return;
                _number = value;
                RaisePropertyChanged(nameof(Number));
                RaiseValidationRequested();
            }
        }

        public bool ErrorOccured { get => _errorOccured; set { _errorOccured = value; RaisePropertyChanged(nameof(ErrorOccured)); } }
        public string ErrorMessage { get => _errorMessage; set { _errorMessage = value; RaisePropertyChanged(nameof(ErrorMessage)); } }
        public bool HintAvailable { get => _hintAvailable; set { _hintAvailable = value; RaisePropertyChanged(nameof(HintAvailable)); } }
        public string HintMessage { get => _hintMessage; set { _hintMessage = value; RaisePropertyChanged(nameof(HintMessage)); } }

        public event EventHandler ValidationRequested;

        private void RaiseValidationRequested() => ValidationRequested?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// ToList builds the list at once, so each call runs every entry's Save exactly once with
        /// the Number of that moment.
        /// </summary>
        public IEnumerable<Module> Save() => Data.Select(d => d.Save(Number)).ToList();
    }
}
