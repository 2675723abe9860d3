/*
 * Final licensing step, adding nothing to its base class.
 */
namespace DORLELIO.Licensing.UI.ViewModels;

public class FinishViewModel : LicensingStepViewModelBase
{
}
