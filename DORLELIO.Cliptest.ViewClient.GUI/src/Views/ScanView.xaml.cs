/*
 * Sends keyboard focus to tbxScan; this Focus hides the inherited one, so it applies only through
 * a ScanView reference.
 */
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views;

/// <summary>
/// Interaction logic for ScanView.xaml
/// </summary>
public partial class ScanView : UserControl
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Focus()
    {
        tbxScan.Focus();
    }
}
