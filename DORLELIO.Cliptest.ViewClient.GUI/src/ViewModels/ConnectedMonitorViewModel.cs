/*
 * Holds the display state of one connected monitor for binding: its chosen layout, screen number
 * and name, and whether a license error is shown along with its message. Every setter compares the
 * new value with the stored one and returns early when they match, so RaisePropertyChanged fires
 * only on a real change.
 */
using DORLELIO.Cliptest.Base.ClientSettings;
using DORLELIO.Cliptest.Base.DataTypes.Configs;
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.Misc;

namespace DORLELIO.Cliptest.ViewClient.GUI.ViewModels
{
    public class ConnectedMonitorViewModel : PageViewModelBase
    {
        private MonitorLayoutBase _selectedLayout;
        public MonitorLayoutBase SelectedLayout
        {
            get
            {
                return _selectedLayout;
            }
            set
            {

                // Compares references, not contents. A different layout object holding the same
                // settings still counts as a change and raises notification, while reassigning the
                // same instance does nothing.
                bool isChanged = !ReferenceEquals(value, _selectedLayout);
                if (!isChanged)
                    return;
                _selectedLayout = value;
                RaisePropertyChanged();
            }
        }

        private int _screenNumber;
        public int ScreenNumber
        {
            get
            {
                return _screenNumber;
            }
            set
            {
                // With screen number 2 stored, assigning 2 again returns here and no notification
                // is raised.
                bool isChanged = value != _screenNumber;
                if (!isChanged)
                    return;
                _screenNumber = value;
                RaisePropertyChanged();
            }
        }

        private string _name;
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                // String != compares contents, so an equal string built elsewhere raises no
                // notification.
                bool isChanged = value != _name;
                if (!isChanged)
                    return;
                _name = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// The flag and the message below are set independently, and nothing in this class keeps
        /// the two consistent.
        /// </summary>
        private bool _showLicenseError;
        public bool ShowLicenseError
        {
            get
            {
                return _showLicenseError;
            }
            set
            {
                bool isChanged = value != _showLicenseError;
                if (!isChanged)
                    return;
                _showLicenseError = value;
                RaisePropertyChanged();

            }
        }

        private string _licenseErrorMessage;
        public string LicensErrorMessage
        {
            get
            {
                return _licenseErrorMessage;
            }
            set
            {
                // Uses the same content comparison as Name, so only a different message text
                // notifies.
                bool isChanged = value != _licenseErrorMessage;
                if (!isChanged)
                    return;
                _licenseErrorMessage = value;
                RaisePropertyChanged();
            }
        }

    }
}
