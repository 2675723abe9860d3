/*
 * Code-behind for a user control that only loads its XAML content.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.MasterData.GUI.Views
{
    public partial class ClipMatrixCellView : UserControl
    {
        public ClipMatrixCellView()
        {
            InitializeComponent();
        }
    }
}
