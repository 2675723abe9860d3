/*
 * Loads the product-activation text on first load and gives the view model the activation-key
 * control. Two command handlers forward to the view model's CopyToClipboard and
 * ApplyFromClipboard.
 */
using DORLELIO.Licensing.UI.ViewModels;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace DORLELIO.Licensing.UI.Views;

/// <summary>
/// ProductActivationView
/// </summary>
public partial class ProductActivationView : UserControl
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void ProductActivationView_Loaded(object sender, RoutedEventArgs e)
	{
		// Detached so that later Loaded events neither reload the document nor reassign the
		// control.
		base.Loaded -= ProductActivationView_Loaded;
		LicensingStepViewModelBase.LoadDocument(RichTextBoxOutput, Properties.Resources.RtfProductActivation);
		// The pattern match skips the assignment when DataContext is not a
		// ProductActivationViewModel.
		if (base.DataContext is ProductActivationViewModel productActivationViewModel)
		{
			productActivationViewModel.MaskedTextBoxActivationKey = MaskedTextBoxActivationKey;
		}
	}

	/// <summary>
	/// The null-conditional call makes the command do nothing when DataContext is not a
	/// ProductActivationViewModel. The handler below works the same way.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void CopyToClipboardExecuted(object sender, ExecutedRoutedEventArgs e)
	{
		(base.DataContext as ProductActivationViewModel)?.CopyToClipboard();
	}

	[MethodImpl(MethodImplOptions.NoInlining)]
	private void CutFromClipboardExecuted(object sender, ExecutedRoutedEventArgs e)
	{
		(base.DataContext as ProductActivationViewModel)?.ApplyFromClipboard();
	}
}
