/*
 * Once loaded, hands the RtfFinish resource and RichTextBoxOutput to the shared LoadDocument
 * helper.
 */
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using DORLELIO.Licensing.UI.ViewModels;

namespace DORLELIO.Licensing.UI.Views;

/// <summary>
/// FinishView
/// </summary>
public partial class FinishView : UserControl
{
	[MethodImpl(MethodImplOptions.NoInlining)]
	private void FinishView_Loaded(object sender, RoutedEventArgs e)
	{
		// Unsubscribing first means a later Loaded event, raised when the control re-enters the
		// visual tree, does not load the document again.
		base.Loaded -= FinishView_Loaded;
		LicensingStepViewModelBase.LoadDocument(RichTextBoxOutput, Properties.Resources.RtfFinish);
	}
}
