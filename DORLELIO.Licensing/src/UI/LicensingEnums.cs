namespace DORLELIO.Licensing.UI;

/// <summary>
/// Status of a licence in the wizard (<see cref="ViewModels.LicenseViewModel"/>).
/// </summary>
public enum LicenseStatus
{
    New,
    Valid,
    Invalid,
    Expired,
    SystemTimeChanged
}

/// <summary>
/// Status of a licence file being imported (<see cref="ViewModels.LicenseFileViewModel"/>).
/// </summary>
public enum LicenseFileStatus
{
    None,
    Selected,
    Added,
    Updated,
    ErrorOccurred
}

/// <summary>
/// The wizard's flow: licence keys entered and activated, or licence files imported.
/// </summary>
public enum WizardType
{
    LicenseKeys,
    LicenseFile
}
