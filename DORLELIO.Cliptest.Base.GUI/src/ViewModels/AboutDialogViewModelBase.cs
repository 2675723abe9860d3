using DORLELIO.Cliptest.Base.DataTypes;

namespace DORLELIO.Cliptest.Base.GUI.ViewModels
{
    /// <summary>
    /// AboutDialogViewModelBase to display License and Support Information using a ViewModel of License Information.
    ///
    /// </summary>
    /// <seealso cref="DORLELIO.Cliptest.Base.GUI.ViewModels.DialogViewModelBase" />
    public class AboutDialogViewModelBase : DialogViewModelBase
    {
        private LicenseViewModel _license;
        private SupportInformationViewModel _supportInformation;

        /// <summary>
        /// The license information relating to current CLIP it.test service
        /// </summary>
        public LicenseViewModel License
        {
            get => _license;
            set
            {
                // Reference comparison: assigning the same instance raises no change notification,
                // but a different instance with identical content does.
                if (value == _license)
                {
                    return;
                }

                _license = value;
                // The name string must match the property name exactly, or bindings on License
                // will not refresh.
                RaisePropertyChanged("License");
            }
        }

        /// <summary>
        /// Gets or sets the support information for the current installed version
        /// </summary>
        public SupportInformationViewModel SupportInformation
        {
            get => _supportInformation;
            set
            {
                if (value == _supportInformation)
                {
                    return;
                }

                _supportInformation = value;
                // The name string must match the property name exactly, or bindings on
                // SupportInformation will not refresh.
                RaisePropertyChanged("SupportInformation");
            }
        }

        /// <summary>
        /// Initializes a new default instance of the <see cref="AboutDialogViewModelBase"/> class.
        /// </summary>
        public AboutDialogViewModelBase()
        {
            // Support information is always created here, so every constructor chain leaves it
            // non-null; License stays null when this parameterless constructor is used alone.
            SupportInformation = new SupportInformationViewModel();
        }

        /// <summary>
        /// Initializes a new instance that changes the hard coded text of 'Available' and 'Not Available'
        /// for the LicenseViewModel.
        /// </summary>
        /// <param name="featureAvailable">The feature available.</param>
        /// <param name="featureNotAvailable">The feature not available.</param>
        public AboutDialogViewModelBase(string featureAvailable, string featureNotAvailable) : this()
        {
            // Chaining to this() first means SupportInformation is set before License is created.
            License = new LicenseViewModel(featureAvailable, featureNotAvailable);
        }

        /// <summary>
        /// Initializes a new instance that changes the hard coded text of 'Available' and 'Not Available'
        /// for the LicenseViewModel.
        /// </summary>
        /// <param name="licenseInformation">The license information.</param>
        /// <param name="featureAvailable">The string value of each enabled property license.</param>
        /// <param name="featureNotAvailable">The string value of each disabled property license.</param>
        public AboutDialogViewModelBase(LicenseMessage licenseInformation, string featureAvailable, string featureNotAvailable)
            : this(featureAvailable, featureNotAvailable)
        {
            // Relies on the chained constructor having created License; if it were removed, this
            // call would hit a null reference.
            License.Update(licenseInformation);
        }
    }
}
