/*
 * WPF user control code-behind whose layout comes from the paired XAML markup.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Interface.ZALTATEC.SettingsControl
{
	public partial class SettingsView : UserControl
	{
		public SettingsView()
		{
			// Builds the elements declared in the XAML; without it the control stays empty.
			InitializeComponent();
		}
	}
}
