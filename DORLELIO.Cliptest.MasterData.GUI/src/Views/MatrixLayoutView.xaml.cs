using System.Windows.Controls;

namespace DORLELIO.Cliptest.MasterData.GUI.Views
{
    /// <summary>
    /// Interaction logic for MatrixLayoutView.xaml
    /// </summary>
    public partial class MatrixLayoutView : UserControl
    {
        /// <summary>
        /// Grid layout view; no code-behind logic, everything lives in the XAML.
        /// </summary>
        public MatrixLayoutView()
        {
            InitializeComponent();
        }
    }
}
