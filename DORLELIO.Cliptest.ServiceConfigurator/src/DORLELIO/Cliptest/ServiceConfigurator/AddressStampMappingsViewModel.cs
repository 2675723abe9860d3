/*
 * Edits the list of scanner address-stamp mappings on a settings page. The constructor wraps each
 * ScannerAddressStampMapping in an AddressStampMappingViewModel row inside Elements. The add and
 * delete commands change that collection and the current selection. Save turns the rows back into
 * a new list in display order.
 */
using System.Windows.Input;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using DORLELIO.Cliptest.Base.DataTypes.Configs.Service;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Service.GUI.Properties;

namespace DORLELIO.Cliptest.ServiceConfigurator
{
    internal partial class AddressStampMappingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Replaced only through the Elements setter, which raises a change notification;
        /// SetMappings and the commands change it in place, so the collection's own events report
        /// those edits.
        /// </summary>
        private ObservableCollection<AddressStampMappingViewModel> elements;
        private AddressStampMappingViewModel selectedMapping;
        private ICommand addMappingCommand;
        private ICommand deleteMappingCommand;

        public ObservableCollection<AddressStampMappingViewModel> Elements
        {
            get
            {
                return elements;
            }
            set
            {
                if (value != elements)
                {
                    elements = value;
                    RaisePropertyChanged(nameof(Elements));
                }
            }
        }

        public AddressStampMappingViewModel SelectedMapping
        {
            get
            {
                return selectedMapping;
            }
            set
            {
                if (value != selectedMapping)
                {
                    selectedMapping = value;
                    RaisePropertyChanged(nameof(SelectedMapping));
                }
            }
        }

        public ICommand AddMappingCommand 
        { 
            get
            {
                return addMappingCommand;
            }
            private set
            {
                addMappingCommand = value;
            }
        }

        /// <summary>
        /// Appends a row built from resource default strings for prefix, from-client and to-client.
        /// The new row is selected only when nothing was selected, so an existing selection is
        /// kept.
        /// </summary>
        private void AddMapping(object parameter)
        {
            AddressStampMappingViewModel mapping = new AddressStampMappingViewModel(Resources.SettingsAddressStampMappingPrefix, Resources.SettingsAddressStampMappingFromClient, Resources.SettingsAddressStampMappingToClient);
            Elements.Add(mapping);
            if (SelectedMapping == null)
            {
                SelectedMapping = mapping;
            }
        }

        private bool CanAddMapping(object parameter)
        {
            return true;
        }

        public ICommand DeleteMappingCommand 
        { 
            get
            {
                return deleteMappingCommand;
            }
            private set
            {
                deleteMappingCommand = value;
            }
        }

        /// <summary>
        /// Removes the selected row, then moves the selection to the first remaining row, or to
        /// null once the list is empty; for example, deleting the second of three rows leaves the
        /// old first row selected.
        /// </summary>
        private void DeleteMapping(object parameter)
        {
            Elements.Remove(SelectedMapping);
            SelectedMapping = Elements.FirstOrDefault();
        }

        /// <summary>
        /// Keeps delete unavailable while no row is selected.
        /// </summary>
        private bool CanDeleteMapping(object parameter)
        {
            return SelectedMapping != null;
        }

        public AddressStampMappingsViewModel(IEnumerable<ScannerAddressStampMapping> mappings)
        {
            AddMappingCommand = new RelayCommand(AddMapping, CanAddMapping);
            DeleteMappingCommand = new RelayCommand(DeleteMapping, CanDeleteMapping);
            // Created before SetMappings runs, because SetMappings clears and fills this
            // collection rather than creating one.
            Elements = new ObservableCollection<AddressStampMappingViewModel>();
            SetMappings(mappings);
        }

        public List<ScannerAddressStampMapping> Save()
        {
            List<ScannerAddressStampMapping> mappings = new List<ScannerAddressStampMapping>();
            foreach (AddressStampMappingViewModel item in Elements)
            {
                mappings.Add(item.Save());
            }
            return mappings;
        }

        /// <summary>
        /// A null list returns early and leaves the current rows untouched; any other list, even an
        /// empty one, replaces all rows.
        /// </summary>
        public void SetMappings(IEnumerable<ScannerAddressStampMapping> mappingsList)
        {
            if (mappingsList == null)
            {
                return;
            }

            Elements.Clear();
            foreach (ScannerAddressStampMapping mapping in mappingsList)
            {
                Elements.Add(new AddressStampMappingViewModel(mapping));
            }
        }
    }
}
