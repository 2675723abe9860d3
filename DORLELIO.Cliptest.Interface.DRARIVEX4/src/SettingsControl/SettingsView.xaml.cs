using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Interface.DRARIVEX4.SettingsControl
{
	/// <summary>
	/// Interaction logic for SettingsView.xaml
	/// </summary>
	public partial class SettingsView : UserControl
	{
		/// <summary>
		/// Code-behind only builds the view; all state lives in SettingsViewModel.
		/// </summary>
		public SettingsView()
		{
			// Creates the elements declared in SettingsView.xaml; must run before any of them is
			// used.
			InitializeComponent();
		}
	}
}
