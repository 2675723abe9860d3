/*
 * Holds the output settings of one configurator page: saving documents to the database, writing
 * them to disk as PDF, HTML, JPG or TXT, the target folder, an optional subfolder per label,
 * printing without a printer, and the report content mode. Update copies values in from a
 * ConfigModel, the bound properties take user edits, and Save writes them back to a ConfigModel. A
 * caller therefore loads with Update before showing the page and calls Save before storing the
 * settings. Each setter raises change notification only when the value actually changes.
 */
using DORLELIO.PrintProcessor.Base.DataTypes.Settings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Windows.Forms;
using Application = System.Windows.Application;
using Telerik.Windows.Controls;

namespace DORLELIO.PrintProcessor.Configurator.ViewModels
{
    public class OutputViewModel : ValidationViewModelBase
    {
        #region Members

        private bool _saveDocumentsToDatabase;
        private bool _saveDocumentsToDiskAsPdf;
        private bool _printProcessorPrintWithoutPrinter;
        private bool _saveDocumentsToDiskAsHtml;
        private bool _saveDocumentsToDiskAsJpg;
        private bool _saveDocumentsToDiskAsTxt;
        private bool _saveDocumentsToDiskIntoSubfolderPerLabel;
        private string _saveDocumentsToDiskPath;
        /// <summary>
        /// Typed as System.IO.SearchOption, so the report content mode has exactly two choices: top
        /// directory only or all directories.
        /// </summary>
        private SearchOption _printJobReportContentMode;

        #endregion

        #region Properties

        public bool SaveDocumentsToDatabase
        {
            get => _saveDocumentsToDatabase;
            set
            {
                // The equality guard skips PropertyChanged for an unchanged value, so Update with
                // values matching the current ones raises no notifications.
                if (_saveDocumentsToDatabase == value) return;

                _saveDocumentsToDatabase = value;
                RaisePropertyChanged();
            }
        }

        public bool SaveDocumentsToDiskAsPdf
        {
            get => _saveDocumentsToDiskAsPdf;
            set
            {
                if (_saveDocumentsToDiskAsPdf == value) return;

                _saveDocumentsToDiskAsPdf = value;
                RaisePropertyChanged();
            }
        }

        public bool PrintProcessorPrintWithoutPrinter
        {
            get => _printProcessorPrintWithoutPrinter;
            set
            {
                if (_printProcessorPrintWithoutPrinter == value) return;

                _printProcessorPrintWithoutPrinter = value;
                RaisePropertyChanged();
            }
        }

        public bool SaveDocumentsToDiskAsHtml
        {
            get => _saveDocumentsToDiskAsHtml;
            set
            {
                if (_saveDocumentsToDiskAsHtml == value) return;

                _saveDocumentsToDiskAsHtml = value;
                RaisePropertyChanged();
            }
        }

        public bool SaveDocumentsToDiskAsJpg
        {
            get => _saveDocumentsToDiskAsJpg;
            set
            {
                if (_saveDocumentsToDiskAsJpg == value) return;

                _saveDocumentsToDiskAsJpg = value;
                RaisePropertyChanged();
            }
        }

        public bool SaveDocumentsToDiskAsTxt
        {
            get => _saveDocumentsToDiskAsTxt;
            set
            {
                if (_saveDocumentsToDiskAsTxt == value) return;

                _saveDocumentsToDiskAsTxt = value;
                RaisePropertyChanged();
            }
        }

        public bool SaveDocumentsToDiskIntoSubfolderPerLabel
        {
            get => _saveDocumentsToDiskIntoSubfolderPerLabel;
            set
            {
                if (_saveDocumentsToDiskIntoSubfolderPerLabel == value) return;

                _saveDocumentsToDiskIntoSubfolderPerLabel = value;
                RaisePropertyChanged();
            }
        }

        public string SaveDocumentsToDiskPath
        {
            get => _saveDocumentsToDiskPath;
            set
            {
                // The string == comparison is ordinal and case-sensitive, so a path that differs
                // only in letter case still counts as a change.
                if (_saveDocumentsToDiskPath == value) return;

                _saveDocumentsToDiskPath = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Bound to a browse action; it only sets SaveDocumentsToDiskPath, which still goes through
        /// that property's equality guard.
        /// </summary>
        public ICommand ChosePath { get; }

        private void ChosePath_ExecuteHandler(object parameter)
        {
            // using var disposes the Windows Forms dialog when the handler returns.
            using var dialog = new FolderBrowserDialog();
            // Only OK overwrites the path; cancelling keeps the current value.
            if (dialog.ShowDialog() == DialogResult.OK) SaveDocumentsToDiskPath = dialog.SelectedPath;
        }

        #endregion

        #region Property bindings

        /// <summary>
        /// Builds a new list of all SearchOption values on every read; it supplies the choices for
        /// PrintJobReportContentMode.
        /// </summary>
        public List<SearchOption> PrintJobReportContentModesList =>
            Enum.GetValues(typeof(SearchOption)).OfType<SearchOption>().ToList();

        public SearchOption PrintJobReportContentMode
        {
            get => _printJobReportContentMode;
            set
            {
                if (value == _printJobReportContentMode) return;
                _printJobReportContentMode = value;
                RaisePropertyChanged();
            }
        }
        #endregion

        #region Constructors
        public OutputViewModel()
        {
            ChosePath = new DelegateCommand(ChosePath_ExecuteHandler);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Assigns through the properties rather than the fields, so bound controls refresh.
        /// settings must not be null, or the first read throws.
        /// </summary>
        public void Update(ConfigModel settings)
        {
            PrintProcessorPrintWithoutPrinter = settings.PrintProcessorPrintWithoutPrinter;
            PrintJobReportContentMode = settings.PrintJobReportContentMode;
            SaveDocumentsToDatabase = settings.SaveDocumentsToDatabase;
            SaveDocumentsToDiskAsHtml = settings.SaveDocumentsToDiskAsHtml;
            SaveDocumentsToDiskPath = settings.SaveDocumentsToDiskPath;
            SaveDocumentsToDiskAsPdf = settings.SaveDocumentsToDiskAsPdf;
            SaveDocumentsToDiskAsJpg = settings.SaveDocumentsToDiskAsJpg;
            SaveDocumentsToDiskAsTxt = settings.SaveDocumentsToDiskAsTxt;
            SaveDocumentsToDiskIntoSubfolderPerLabel = settings.SaveDocumentsToDiskIntoSubfolderPerLabel;
        }

        /// <summary>
        /// Writes back the same nine values that Update reads, so a load followed by a save without
        /// edits leaves them unchanged.
        /// </summary>
        public void Save(ConfigModel settings)
        {
            settings.PrintProcessorPrintWithoutPrinter = PrintProcessorPrintWithoutPrinter;
            settings.PrintJobReportContentMode = PrintJobReportContentMode;
            settings.SaveDocumentsToDatabase = SaveDocumentsToDatabase;
            settings.SaveDocumentsToDiskPath = SaveDocumentsToDiskPath;
            settings.SaveDocumentsToDiskAsHtml = SaveDocumentsToDiskAsHtml;
            settings.SaveDocumentsToDiskAsPdf = SaveDocumentsToDiskAsPdf;
            settings.SaveDocumentsToDiskAsJpg = SaveDocumentsToDiskAsJpg;
            settings.SaveDocumentsToDiskAsTxt = SaveDocumentsToDiskAsTxt;
            settings.SaveDocumentsToDiskIntoSubfolderPerLabel = SaveDocumentsToDiskIntoSubfolderPerLabel;
        }
        #endregion
    }
}
