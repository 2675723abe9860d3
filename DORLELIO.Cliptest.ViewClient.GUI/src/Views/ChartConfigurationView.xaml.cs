/*
 * Code-behind for a chart configuration user control; the constructor only loads the XAML content
 * and adds no other behavior.
 */
using System.Windows.Controls;
using DORLELIO.Cliptest.ViewClient.GUI.ViewModels;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    /// <summary>
    /// Interaction logic for ChartConfigurationView.xaml
    /// </summary>
    public partial class ChartConfigurationView : UserControl
    {
        public ChartConfigurationView()
        {
            InitializeComponent();
        }
    }
}
