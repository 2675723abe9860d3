/*
 * Code-behind for a user control whose constructor only runs the XAML-generated initialization,
 * with no further logic.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.MasterData.GUI.Views
{
    /// <summary>
    /// Interaktionslogik für BoardsDataGridDetailsView.xaml
    /// </summary>
    public partial class BoardsDataGridDetailsView : UserControl
    {
        public BoardsDataGridDetailsView()
        {
            InitializeComponent();
        }
    }
}
