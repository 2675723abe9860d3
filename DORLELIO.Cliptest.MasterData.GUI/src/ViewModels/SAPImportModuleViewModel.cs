/*
 * Holds one row of the import: a module name, its list of LED numbers with a shortened text form
 * for display, and a per-row validity flag and error message, each raising a change notification
 * when replaced.
 */
using System.Collections.Generic;
using System.Linq;
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    public class SAPImportModuleViewModel : PageViewModelBase
    {
        private string _Module;
        private List<int> _LEDNumbers;
        private bool _IsValid;
        private string _ErrorMessage;

        public string Module
        {
            get { return _Module; }
            set
            {
                if (value != _Module)
                {
                    _Module = value;
                    RaisePropertyChanged(nameof(Module));
                }
            }
        }

        public List<int> LEDNumbers
        {
            get { return _LEDNumbers; }
            set
            {
                // This is a reference comparison, so adding to or removing from the current list
                // raises no notification; only assigning a different list does.
                if (value != _LEDNumbers)
                {
                    _LEDNumbers = value;
                    RaisePropertyChanged(nameof(LEDNumbers));
                }
            }
        }

        /// <summary>
        /// More than ten numbers are cut to the first ten plus ", ...": twelve numbers 1 to 12 give
        /// "1, 2, 3, 4, 5, 6, 7, 8, 9, 10, ...". LEDNumbers must be set before this is read, since
        /// its Count is used directly.
        /// </summary>
        public string LED => LEDNumbers.Count > 10 ? string.Join(", ", LEDNumbers.Take(10)) + ", ..." : string.Join(", ", LEDNumbers) ?? "";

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
    }
}
