using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Interface.DRARIVEX.SettingsControl
{
	/// <summary>
	/// Interaction logic for SettingsView.xaml
	/// </summary>
	public partial class SettingsView : UserControl
	{
		/// <summary>
		/// Loads the XAML markup; named elements exist only after this call.
		/// </summary>
		public SettingsView()
		{
			InitializeComponent();
		}


	}
}
