/*
 * Code-behind for a chart user control whose constructor only loads its XAML-defined content.
 */
using System.Windows.Controls;
using System.Windows;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    /// <summary>
    /// ChartView.xaml 的交互逻辑
    /// </summary>
    public partial class ChartView : UserControl
    {
        public ChartView()
        {
            InitializeComponent();
        }


    }
}
