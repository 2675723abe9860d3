/*
 * Validates a clip address typed by the user and picks the matching clip. Whenever the error text
 * for AddressInput is requested, the indexer also sets SelectedClip as a side effect, so reading
 * errors changes the selection. With ClipFromMasterData the address must match a clip in Clips.
 * Otherwise a new clip is created, and an address already in Clips is reported as in use.
 */
using DORLELIO.Cliptest.Base.DataTypes;
using DORLELIO.Cliptest.Base.Misc;
using DORLELIO.Cliptest.MasterData.GUI.Properties;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace DORLELIO.Cliptest.MasterData.GUI.ViewModels
{
    public class ClipSelectionManualViewModel : ClipExchangeViewModelBase, IDataErrorInfo
    {
        private string _AddressInput = null;
        public string AddressInput
        {
            get { return _AddressInput; }
            set
            {
                // Only a real change stores the value and raises the notification, so assigning
                // the same text again triggers nothing.
                if (value != _AddressInput)
                {
                    _AddressInput = value;
                    RaisePropertyChanged(nameof(AddressInput));
                }
            }
        }

        #region Konstruktoren

        public ClipSelectionManualViewModel(string description, ObservableCollection<Clip> clips, bool clipFromMasterData)
            : base(description, clips, clipFromMasterData)
        {
        }

        public ClipSelectionManualViewModel()
        {
        }

        #endregion Konstruktoren

        #region IDataErrorInfo-Member

        /// <summary>
        /// No object-level error is ever reported; all validation is per property.
        /// </summary>
        public string Error { get { return string.Empty; } }

        /// <summary>
        /// Only AddressInput is checked; any other property name gets an empty string, meaning
        /// valid.
        /// </summary>
        public string this[string callerName]
        {
            get
            {
                string error = string.Empty;

                if (callerName == nameof(AddressInput))
                {
                    if (!string.IsNullOrEmpty(AddressInput))
                    {
                        if (!Helper.IsTextValidClipAddress(AddressInput))
                        {
                            error = Resources.ClipSelectionErrorAddressFormat;
                            // Clearing the selection keeps a clip chosen by earlier, valid text
                            // from surviving a malformed entry.
                            SelectedClip = null;
                        }
                        else
                        {
                            // Matching is exact string equality, so text differing only in case
                            // finds nothing; with duplicate addresses the first one wins.
                            Clip selectedClip = Clips.FirstOrDefault(b => b.Address.Equals(AddressInput));

                            if (ClipFromMasterData)
                            {
                                // Adresse muss eine ID aus den Stammdaten sein
                                SelectedClip = selectedClip;
                                if (selectedClip == null)
                                {
                                    error = Resources.ClipSelectionErrorAddressMasterData;
                                }
                            }
                            else
                            {
                                // SelectedClip is set even when the in-use error follows, so
                                // callers must check the error text as well as the selection.
                                SelectedClip = new Clip(AddressInput, 0);
                                if (selectedClip != null)
                                {
                                    error = Resources.ClipSelectionErrorAddressInUse;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Both null and "" end up here.
                        error = Resources.ClipSelectionErrorAddressEmpty;
                        SelectedClip = null;
                    }
                }
                return error;
            }
        }

        #endregion IDataErrorInfo-Member
    }
}
