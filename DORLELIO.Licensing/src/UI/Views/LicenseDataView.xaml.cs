/*
 * Once loaded, loads the license-data text and gives the view model this view's
 * MaskedTextBoxLicenseKey control.
 */
using DORLELIO.Licensing.UI.ViewModels;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Licensing.UI.Views;

/// <summary>
/// LicenseDataView
/// </summary>
public partial class LicenseDataView : UserControl
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void LicenseDataView_Loaded(object sender, RoutedEventArgs e)
	{
		// Detaching here limits this work to the first Loaded event.
		base.Loaded -= LicenseDataView_Loaded;
		LicensingStepViewModelBase.LoadDocument(RichTextBoxOutput, Properties.Resources.RtfLicenseData);
		LicenseDataViewModel licenseDataViewModel = base.DataContext as LicenseDataViewModel;
		// When DataContext is null or not a LicenseDataViewModel, no control is handed over.
		if (licenseDataViewModel != null)
		{
			licenseDataViewModel.MaskedTextBoxLicenseKey = MaskedTextBoxLicenseKey;
		}
	}
}
