/*
 * Exposes operator header settings to the GUI: which header type is selected, a preview image path
 * derived from it, and two lists of header information with their column counts. Update copies a
 * settings object into these properties, and Save builds a new settings object from them, so the
 * two form a load/edit/store round trip. Setting SelectedOperatorHeader also recomputes
 * HeaderPreview through SetGUIMedData. Update clears and refills the two existing collections in
 * place, so both must already be assigned before it is called.
 */
using DORLELIO.Cliptest.Base.DataTypes.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Enums;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI.MvvmLib.DataTypes;
using System.Linq;


namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public class OperatorHeaderSettingsViewModel: PageViewModelBase
    {
        private ExtendedObservableCollection<string> possibleOperatorHeader;
        public ExtendedObservableCollection<string> PossibleOperatorHeader
        {
            get
            {
                return possibleOperatorHeader;
            }
            set
            {
                if (value != possibleOperatorHeader)
                {
                    possibleOperatorHeader = value;
                    RaisePropertyChanged(nameof(PossibleOperatorHeader));
                }
            }
        }

        private OperatorHeaderType selectedOperatorHeader;
        public OperatorHeaderType SelectedOperatorHeader
        {
            get
            {
                return selectedOperatorHeader;
            }
            set
            {
                // Unlike the other setters there is no equality check, so assigning the same type
                // still raises the notification and recomputes the preview.
                selectedOperatorHeader = value;
                RaisePropertyChanged(nameof(SelectedOperatorHeader));
                // Runs after the field is assigned because SetGUIMedData reads the field, not the
                // property.
                SetGUIMedData();
            }

        }

        private string headerPreview;
        public string HeaderPreview
        {
            get
            {
                return headerPreview;
            }
            set
            {
                if (value != headerPreview)
                {
                    headerPreview = value;
                    RaisePropertyChanged(nameof(HeaderPreview));
                }
            }
        }

        private int leftHeaderInformationColumnCount;
        public int LeftHeaderInformationColumnCount
        {
            get
            {
                return leftHeaderInformationColumnCount;
            }
            set
            {
                if (value != leftHeaderInformationColumnCount)
                {
                    leftHeaderInformationColumnCount = value;
                    RaisePropertyChanged(nameof(LeftHeaderInformationColumnCount));
                }
            }
        }

        private ExtendedObservableCollection<HeaderInformationType> leftHeaderInformation;
        public ExtendedObservableCollection<HeaderInformationType> LeftHeaderInformation
        {
            get
            {
                return leftHeaderInformation;
            }
            set
            {
                if (value != leftHeaderInformation)
                {
                    leftHeaderInformation = value;
                    RaisePropertyChanged(nameof(LeftHeaderInformation));
                }
            }
        }

        private int rightHeaderInformationColumnCount;
        public int RightHeaderInformationColumnCount
        {
            get
            {
                return rightHeaderInformationColumnCount;
            }
            set
            {
                if (value != rightHeaderInformationColumnCount)
                {
                    rightHeaderInformationColumnCount = value;
                    RaisePropertyChanged(nameof(RightHeaderInformationColumnCount));
                }
            }
        }

        private ExtendedObservableCollection<HeaderInformationType> rightHeaderInformation;
        public ExtendedObservableCollection<HeaderInformationType> RightHeaderInformation
        {
            get
            {
                return rightHeaderInformation;
            }
            set
            {
                if (value != rightHeaderInformation)
                {
                    rightHeaderInformation = value;
                    RaisePropertyChanged(nameof(RightHeaderInformation));
                }
            }
        }

        public void Update(OperatorHeaderSettings settings)
        {
            // A null argument leaves all current values untouched.
            if (settings == null)
            {
                return;
            }

            // Defaults replace the whole object, including the header type and column counts, only
            // when both lists are empty; for example left with 0 entries and right with 2 is kept
            // as given.
            if (settings.LeftHeaderInformation.Count == 0 && settings.RightHeaderInformation.Count == 0)
            {
                settings = OperatorHeaderSettings.GetDefaults();
            }

            // Assigning the header type first also refreshes HeaderPreview as part of the load.
            SelectedOperatorHeader = settings.SelectedOperatorHeader;
            LeftHeaderInformationColumnCount = settings.LeftHeaderInformationColumnCount;
            // Clearing and adding into the same collection instances keeps existing bindings
            // attached, since no property-changed event is raised for these collections here.
            LeftHeaderInformation.Clear();
            LeftHeaderInformation.AddRange(settings.LeftHeaderInformation);
            RightHeaderInformationColumnCount = settings.RightHeaderInformationColumnCount;
            RightHeaderInformation.Clear();
            RightHeaderInformation.AddRange(settings.RightHeaderInformation);
        }

        public OperatorHeaderSettings Save()
        {
            // ToList creates new lists, so later edits to the view model's collections do not
            // alter the returned settings.
            var result = new OperatorHeaderSettings
            {
                SelectedOperatorHeader = SelectedOperatorHeader,
                LeftHeaderInformationColumnCount = LeftHeaderInformationColumnCount,
                LeftHeaderInformation = LeftHeaderInformation.ToList(),
                RightHeaderInformationColumnCount = RightHeaderInformationColumnCount,
                RightHeaderInformation = RightHeaderInformation.ToList()
            };
            return result;
        }

        private void SetGUIMedData()
        {
            // Maps the selected type to a relative preview image path; any type other than these
            // two yields an empty string, meaning no preview.
            if (selectedOperatorHeader == OperatorHeaderType.OperatorHeaderMed)
            {
                HeaderPreview = @"DORLELIO/data/GUI_data/Operatorheader_Med.png";
            }
            else if (selectedOperatorHeader == OperatorHeaderType.OperatorHeaderCustom)
            {
                HeaderPreview = @"DORLELIO/data/GUI_data/Operatorheader_clientCustom.png";
            }
            else
            {
                HeaderPreview = string.Empty;
            }
        }
    }
}
