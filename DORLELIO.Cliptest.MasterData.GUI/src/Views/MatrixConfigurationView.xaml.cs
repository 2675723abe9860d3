using System.Windows.Controls;

namespace DORLELIO.Cliptest.MasterData.GUI.Views
{
    public partial class MatrixConfigurationView : UserControl
    {
        /// <summary>
        /// Grid settings view; all content and bindings come from the XAML.
        /// </summary>
        public MatrixConfigurationView()
        {
            InitializeComponent();
        }
    }
}
