/*
 * A MahApps Metro window holding a Telerik desktop alert manager, an alert and a dispatcher timer.
 */
using MahApps.Metro.Controls;
using Telerik.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI
{
	public class DockingOperatorWindow : MetroWindow
	{
		private RadDesktopAlertManager alertManager;
		private RadDesktopAlert desktopAlert;
		private System.Windows.Threading.DispatcherTimer alertTimer;
	}
}
