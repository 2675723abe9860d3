/*
 * Licensing step for the licence agreement, with no members of its own.
 */
namespace DORLELIO.Licensing.UI.ViewModels;

public class EULAViewModel : LicensingStepViewModelBase
{
}
