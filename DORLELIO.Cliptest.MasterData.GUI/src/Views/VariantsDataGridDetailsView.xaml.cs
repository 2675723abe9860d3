/*
 * Code-behind that only builds the XAML-defined content in its constructor and holds no other
 * logic.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.MasterData.GUI.Views
{
    /// <summary>
    /// Interaction logic for VariantsDataGridDetailsView.xaml
    /// </summary>
    public partial class VariantsDataGridDetailsView : UserControl
    {
        public VariantsDataGridDetailsView()
        {
            InitializeComponent();
        }
    }
}
