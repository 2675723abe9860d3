// Written for the build (missing from the first commit): the licence part of the service configuration, from SettingsViewModel's calls.
// The licence file is stored as it is; only the service checks it, so the configurator unlocks nothing (IsEventingLicensed stays false).
using DORLELIO.Cliptest.Base.GUI.ViewModels;

namespace DORLELIO.Cliptest.Service.GUI.ViewModels
{
    internal class LicenseInformationViewModel : PageViewModelBase
    {
        private string _cryptedLicenseFile;

        public string CryptedLicenseFile { get => _cryptedLicenseFile; set { if (value == _cryptedLicenseFile) return; _cryptedLicenseFile = value; RaisePropertyChanged(); LicenseChanged?.Invoke(this, EventArgs.Empty); } }
        public bool IsEventingLicensed => false;

        public event EventHandler SaveChangesRequested;
        public event EventHandler LicenseChanged;

        public void Update(string license) => CryptedLicenseFile = license;
    }
}
