namespace DORLELIO.Licensing.UI.ViewModels;

/// <summary>
/// Adds nothing to the base step; it exists as a distinct type for the welcome step.
/// </summary>
public class WelcomeViewModel : LicensingStepViewModelBase
{
}
