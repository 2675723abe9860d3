/*
 * Backs the RFID settings page. It holds the switch for generating RFID data from a file, which is
 * loaded from and saved to a ConfigModel, and a set of EPC options that Save does not write to
 * ConfigModel. Every Update resets those options to defaults, and only the export command uses
 * them: it builds Pc and Epc objects, asks for a file and writes an XML RfidConfig there.
 * ExportResult and ExportResultColor report the outcome of the last export to the view.
 */
using DORLELIO.PrintProcessor.Base.DataTypes.Entities;
using DORLELIO.PrintProcessor.Base.DataTypes.Enums;
using DORLELIO.PrintProcessor.Base.DataTypes.Settings;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using System.Windows.Forms;
using System.Xml.Serialization;
using Padding = DORLELIO.PrintProcessor.Base.DataTypes.Enums.Padding;
using Telerik.Windows.Controls;

namespace DORLELIO.PrintProcessor.Configurator.ViewModels
{
    public class RfidViewModel : ValidationViewModelBase
    {
        #region Members

        private bool _rfidGenerateFromFile;
        private bool _xpc;
        private bool _gs1vsIso;
        private bool _eot;
        private bool _permaLock;
        private Padding _selectedPadding;
        /// <summary>
        /// Null until Update runs, or when AfiCodes is empty; an export in that state fails.
        /// </summary>
        private AfiItem _selectedAfiCode;
        private string _exportResult;
        /// <summary>
        /// A hex colour string for the result text, set together with ExportResult.
        /// </summary>
        private string _exportResultColor;
        #endregion

        #region Properties

        public bool RfidGenerateFromFile
        {
            get => _rfidGenerateFromFile;
            set
            {
                if (_rfidGenerateFromFile == value) return;

                _rfidGenerateFromFile = value;
                RaisePropertyChanged();
            }
        }

        public bool Xpc
        {
            get => _xpc;
            set
            {
                if (_xpc == value) return;

                _xpc = value;
                RaisePropertyChanged();
            }
        }

        public bool Gs1vsIso
        {
            get => _gs1vsIso;
            set
            {
                if (_gs1vsIso == value) return;

                _gs1vsIso = value;
                RaisePropertyChanged();
            }
        }

        public bool EoT
        {
            get => _eot;
            set
            {
                if (_eot == value) return;

                _eot = value;
                RaisePropertyChanged();
            }
        }

        public bool PermaLock
        {
            get => _permaLock;
            set
            {
                if (_permaLock == value) return;

                _permaLock = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Exposes the AFI choices from AfiCodes.AfiItems for selection.
        /// </summary>
        public List<AfiItem> AfiCodes => DORLELIO.PrintProcessor.Base.DataTypes.Entities.AfiCodes.AfiItems;

        /// <summary>
        /// A fresh list of all Padding enum values on each read.
        /// </summary>
        public List<Padding> PaddingList => Enum.GetValues(typeof(Padding)).OfType<Padding>().ToList();

        public Padding SelectedPadding
        {
            get => _selectedPadding;
            set
            {
                if (value == _selectedPadding) return;
                _selectedPadding = value;
                RaisePropertyChanged();
            }
        }

        public AfiItem SelectedAfiCode
        {
            get => _selectedAfiCode;
            set
            {
                if (value == _selectedAfiCode) return;
                _selectedAfiCode = value;
                RaisePropertyChanged();
            }
        }

        public string ExportResult
        {
            get => _exportResult;
            set
            {
                if (value == _exportResult) return;

                _exportResult = value;
                RaisePropertyChanged();
            }
        }

        public string ExportResultColor
        {
            get => _exportResultColor;
            set
            {
                if (value == _exportResultColor) return;

                _exportResultColor = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Constructors
        public RfidViewModel()
        {
            ExportRfidConfigCommand = new DelegateCommand(ExportRfidConfigCommand_ExecuteHandler);
        }
        #endregion

        #region Commands

        public ICommand ExportRfidConfigCommand { get; }

        private void ExportRfidConfigCommand_ExecuteHandler(object parameter)
        {
            try
            {
                // If SelectedAfiCode is null, this line throws and the catch reports failure.
                // Gs1vsIso is stored as Pc.T.
                var pc = new Pc
                {
                    AfiString = SelectedAfiCode.Code,
                    T = Gs1vsIso,
                    Xpc = Xpc
                };

                var epc = new Epc
                {
                    EndOfTransmission = EoT,
                    PaddingWithZeroes = SelectedPadding,
                    Permalock = PermaLock,
                    Pc = pc
                };

                // An open dialog serves as a save picker: with CheckFileExists false the user can
                // type a new file name.
                using var dialog = new OpenFileDialog();
                dialog.Multiselect = false;
                dialog.CheckFileExists = false;
                dialog.Filter = "Config file(*.config) | *.config";

                // Cancelling returns without touching ExportResult, so the message from the
                // previous export stays.
                if (dialog.ShowDialog() != DialogResult.OK) return;

                var filename = dialog.FileName;
                var config = new RfidConfig
                {
                    Epc = epc
                };
 
                var serializer = new XmlSerializer(typeof(RfidConfig));
                // Serializing into a StringWriter makes XmlWriter declare utf-16 in the XML
                // header, which matches the Encoding.Unicode used to write the file.
                using var stringWriter = new StringWriter();
                using var writer = System.Xml.XmlWriter.Create(stringWriter);
                serializer.Serialize(writer, config);
                //export as text file
                File.WriteAllText(filename, stringWriter.ToString(), System.Text.Encoding.Unicode);

                // Dark green on success. Any exception from building, serializing or writing gives
                // the dark red failure message instead.
                ExportResult = "The export was successful!";
                ExportResultColor = "#006400";
            }
            catch (Exception)
            {
                ExportResult = "The export was not successful!";
                ExportResultColor = "#8B0000";
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Only RfidGenerateFromFile comes from settings. Each call resets the EPC options to fixed
        /// defaults: Xpc and Gs1vsIso off, PermaLock and EoT on, the first AFI code (null if the
        /// list is empty) and padding X0.
        /// </summary>
        public void Update(ConfigModel settings)
        {
            RfidGenerateFromFile = settings.RfidGenerateFromFile;
            Xpc = false;
            Gs1vsIso = false;
            PermaLock = true;
            EoT = true;
            SelectedAfiCode = AfiCodes.FirstOrDefault();
            SelectedPadding = Padding.X0;
        }

        /// <summary>
        /// Writes back only RfidGenerateFromFile; the EPC options persist only in an exported file.
        /// </summary>
        public void Save(ConfigModel settings)
        {
            settings.RfidGenerateFromFile = RfidGenerateFromFile;
        }
        #endregion
    }
}
