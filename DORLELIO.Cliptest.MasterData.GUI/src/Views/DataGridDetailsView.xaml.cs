/*
 * Code-behind that only builds the XAML-defined content in its constructor and holds no other
 * logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.MasterData.GUI.Views
{
    /// <summary>
    /// Interaction logic for KSKDataGridDetailsView.xaml
    /// </summary>
    public partial class KSKDataGridDetailsView : UserControl
    {
        public KSKDataGridDetailsView()
        {
            InitializeComponent();
        }
    }
}
