/*
 * Code-behind for the settings view: the constructor only loads the XAML-defined content through
 * InitializeComponent, so behaviour lives in markup and its data context.
 */
namespace DORLELIO.Cliptest.Interface.Zallalor.SettingsControl
{
    #region Using Directives
    using System.Windows.Controls;
    #endregion

    /// <summary>
    /// Interaction logic for SettingsView.xaml
    /// </summary>
    public partial class SettingsView : UserControl
    {
        #region Constructors
        public SettingsView()
        {
            this.InitializeComponent();
        }
        #endregion
    }
}
