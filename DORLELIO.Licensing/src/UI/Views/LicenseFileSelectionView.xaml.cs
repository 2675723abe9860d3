/*
 * Once loaded, hands the RtfLicenseFileSelection resource and RichTextBoxOutput to the shared
 * LoadDocument helper.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using DORLELIO.Licensing.UI.ViewModels;

namespace DORLELIO.Licensing.UI.Views;

/// <summary>
/// LicenseFileSelectionView
/// </summary>
public partial class LicenseFileSelectionView : UserControl
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void LicenseFileSelectionView_Loaded(object sender, RoutedEventArgs e)
	{
		// Removing the handler first means only the first Loaded event loads the document.
		base.Loaded -= LicenseFileSelectionView_Loaded;
		LicensingStepViewModelBase.LoadDocument(RichTextBoxOutput, Properties.Resources.RtfLicenseFileSelection);
	}
}
