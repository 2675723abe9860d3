/*
 * Presents a license state for display: two flags, a derived full-version flag, view client counts
 * and two expiry dates. It also holds four feature entries, each set to one of two caller-supplied
 * texts meaning available or not. The constructor fixes those two texts and marks two of the four
 * features as not available. Update then copies a LicenseMessage into every property and can be
 * called again to refresh. Properties raise PropertyChanged only when a value actually changes.
 */
using System;

namespace DORLELIO.Cliptest.Base.GUI.ViewModels
{
    public class LicenseViewModel : ViewModelBase
    {
        private bool _demo;
        public bool Demo
        {
            get { return _demo; }
            set
            {
                if (value == _demo)
                    return;

                _demo = value;
                RaisePropertyChanged("Demo");
            }
        }

        private bool _licenseTolerated;
        public bool LicenseTolerated
        {
            get { return _licenseTolerated; }
            set
            {
                if (value == _licenseTolerated)
                    return;

                _licenseTolerated = value;
                RaisePropertyChanged("LicenseTolerated");
            }
        }

        private bool _licenseFullVersion;
        public bool LicenseFullVersion
        {
            get { return _licenseFullVersion; }
            set
            {
                if (value == _licenseFullVersion)
                    return;

                _licenseFullVersion = value;
                RaisePropertyChanged("LicenseFullVersion");
            }
        }

        private int _viewClientLicensedCount;
        public int ViewClientLicensedCount
        {
            get { return _viewClientLicensedCount; }
            set
            {
                if (value == _viewClientLicensedCount)
                    return;

                _viewClientLicensedCount = value;
                RaisePropertyChanged("ViewClientLicensedCount");
            }
        }

        private int _viewClientCurrentCount;
        public int ViewClientCurrentCount
        {
            get { return _viewClientCurrentCount; }
            set
            {
                if (value == _viewClientCurrentCount)
                    return;

                _viewClientCurrentCount = value;
                RaisePropertyChanged("ViewClientCurrentCount");
            }
        }

        private string _reportingIsLicensed;
        public string ReportingIsLicensed
        {
            get { return _reportingIsLicensed; }
            set
            {
                // String == compares content, so reassigning the same text raises nothing.
                if (value == _reportingIsLicensed)
                    return;

                _reportingIsLicensed = value;
                RaisePropertyChanged("ReportingIsLicensed");
            }
        }

        private string _eventingIsLicensed;
        public string EventingIsLicensed
        {
            get { return _eventingIsLicensed; }
            set
            {
                if (value == _eventingIsLicensed)
                    return;

                _eventingIsLicensed = value;
                RaisePropertyChanged("EventingIsLicensed");
            }
        }

        private string _dashboardsIsLicensed;
        public string DashboardsIsLicensed
        {
            get { return _dashboardsIsLicensed; }
            set
            {
                if (value == _dashboardsIsLicensed)
                    return;

                _dashboardsIsLicensed = value;
                RaisePropertyChanged("DashboardsIsLicensed");
            }
        }

        private string _masterDataExtensionsIsLicensed;
        public string MasterDataExtensionsIsLicensed
        {
            get { return _masterDataExtensionsIsLicensed; }
            set
            {
                if (value == _masterDataExtensionsIsLicensed)
                    return;

                _masterDataExtensionsIsLicensed = value;
                RaisePropertyChanged("MasterDataExtensionsIsLicensed");
            }
        }

        private string _featureAvailableText;
        public string FeatureAvailableText
        {
            get { return _featureAvailableText; }
            // Set only in the constructor, so the available and not-available wording is fixed for
            // the life of the instance.
            private set
            {
                if (value == _featureAvailableText)
                    return;

                _featureAvailableText = value;
                RaisePropertyChanged("FeatureAvailableText");
            }
        }

        private string _featureNotAvailableText;
        public string FeatureNotAvailableText
        {
            get { return _featureNotAvailableText; }
            private set
            {
                if (value == _featureNotAvailableText)
                    return;

                _featureNotAvailableText = value;
                RaisePropertyChanged("FeatureNotAvailableText");
            }
        }

        private DateTime _demoValidUntil;
        public DateTime DemoValidUntil
        {
            get { return _demoValidUntil; }
            // Settable only by Update; before that it holds default(DateTime), which is
            // DateTime.MinValue.
            private set
            {
                if (value == _demoValidUntil)
                    return;

                _demoValidUntil = value;
                RaisePropertyChanged("DemoValidUntil");
            }
        }

        private DateTime _licenseToleratedUntil;
        public DateTime LicenseToleratedUntil
        {
            get { return _licenseToleratedUntil; }
            // Same rule as DemoValidUntil: MinValue until Update copies the message's value.
            private set
            {
                if (value == _licenseToleratedUntil)
                    return;

                _licenseToleratedUntil = value;
                RaisePropertyChanged("LicenseToleratedUntil");
            }
        }

        #region CTOR
        public LicenseViewModel(string featureAvailable, string featureNotAvailable) 
            : base()
        { 
            FeatureAvailableText = featureAvailable;
            FeatureNotAvailableText = featureNotAvailable;

            // Only these two features get a default; EventingIsLicensed and DashboardsIsLicensed
            // stay null until Update runs.
            MasterDataExtensionsIsLicensed = FeatureNotAvailableText;
            ReportingIsLicensed            = FeatureNotAvailableText;
        }

        /// <summary>
        /// Chains so the feature texts exist before Update maps booleans onto them.
        /// </summary>
        public LicenseViewModel(DataTypes.LicenseMessage licenseInformation, string featureAvailable, string featureNotAvailable)
            : this(featureAvailable, featureNotAvailable)
        {
            Update(licenseInformation);
        }
        #endregion CTOR

        public void Update(DataTypes.LicenseMessage licenseInformation)
        {
            // A null message leaves every property as it was, including the constructor defaults.
            if (null == licenseInformation)
                return;

            Demo                         = licenseInformation.Demo;
            LicenseTolerated             = licenseInformation.LicenseTolerated;
            // Must follow the two lines above because it reads the properties just assigned.
            // Example: Demo false and LicenseTolerated false give true; either one true gives
            // false.
            LicenseFullVersion           = !Demo && !LicenseTolerated;
            ViewClientLicensedCount      = licenseInformation.ViewClientLicensedCount;
            // Both counts are copied as given, with no range check between them.
            ViewClientCurrentCount       = licenseInformation.ViewClientCurrentCount;
            // Each feature maps a boolean onto one of the two texts; if both texts are equal, a
            // flip in the message raises no PropertyChanged because the setter sees no change.
            ReportingIsLicensed          = licenseInformation.IsReportingLicensed        ? FeatureAvailableText : FeatureNotAvailableText;
            MasterDataExtensionsIsLicensed = licenseInformation.MasterDataExtensionIsLicensed ? FeatureAvailableText : FeatureNotAvailableText;
            EventingIsLicensed           = licenseInformation.IsEventingLicensed         ? FeatureAvailableText : FeatureNotAvailableText;
            DashboardsIsLicensed = licenseInformation.IsDashboardsLicensed ? FeatureAvailableText : FeatureNotAvailableText;

            // Dates are copied whether or not Demo or LicenseTolerated is set.
            LicenseToleratedUntil = licenseInformation.LicenseToleratedUntil;
            DemoValidUntil =  licenseInformation.DemoValidUntil;
        }
    }
}
