/*
 * Holds the state of an SAP import page: a collection of per-module view models, two free text
 * values exposed as KSK and LIUMF, and a page-level validity flag with an error message. Each
 * setter raises a change notification only when the new value differs from the stored one. The
 * import command can run only while IsValid is true. When it runs, it raises the static
 * ImportRequested event with this instance as sender, so the import itself is carried out by
 * whatever code subscribes.
 */
using DORLELIO.Cliptest.Base.GUI.MvvmLib;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.DataAccess;
using System;
using System.Windows.Input;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    public class SAPImportHarnessViewModel : PageViewModelBase
    {
        private ExtendedObservableCollection<SAPImportModuleViewModel> _Modules;
        private string _ModuleRegex;
        private string lED;
        private bool _IsValid;
        private string _ErrorMessage;

        public ExtendedObservableCollection<SAPImportModuleViewModel> Modules
        {
            get { return _Modules; }
            set
            {
                // The comparison is by reference, so assigning the same collection instance again
                // raises no notification.
                if (value != _Modules)
                {
                    _Modules = value;
                    RaisePropertyChanged(nameof(Modules));
                }
            }
        }

        public string KSK
        {
            get { return _ModuleRegex; }
            set
            {
                if (value != _ModuleRegex)
                {
                    _ModuleRegex = value;
                    RaisePropertyChanged(nameof(KSK));
                }
            }
        }

        public string LIUMF
        {
            get { return lED; }
            set
            {
                if (value != lED)
                {
                    lED = value;
                    RaisePropertyChanged(nameof(LIUMF));
                }
            }
        }

        public bool IsValid
        {
            get { return _IsValid; }
            set
            {
                if (value != _IsValid)
                {
                    _IsValid = value;
                    RaisePropertyChanged(nameof(IsValid));
                }
            }
        }

        public string ErrorMessage
        {
            get { return _ErrorMessage; }
            set
            {
                if (value != _ErrorMessage)
                {
                    _ErrorMessage = value;
                    RaisePropertyChanged(nameof(ErrorMessage));
                }
            }
        }

        /// <summary>
        /// Import is the command's action and CanImport is its enable check, so the command is
        /// built here once and never replaced from outside.
        /// </summary>
        public SAPImportHarnessViewModel() => ImportCommand = new RelayCommand(Import, CanImport);

        private ICommand _ImportCommand;

        public ICommand ImportCommand
        {
            get { return _ImportCommand; }
            private set { _ImportCommand = value; }
        }

        private void Import(object obj)
        {
            OnImportRequested();
        }

        /// <summary>
        /// The page-level IsValid flag is the only condition, and nothing in this class sets it, so
        /// callers must keep it current.
        /// </summary>
        private bool CanImport(object obj)
        {
            return IsValid;
        }

        /// <summary>
        /// Because the event is static, one subscriber hears requests from every instance, and the
        /// sender argument tells them apart.
        /// </summary>
        public static event EventHandler ImportRequested;
        private void OnImportRequested()
        {
            // With no subscribers the null-conditional call does nothing, so the command then has
            // no effect.
            ImportRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
