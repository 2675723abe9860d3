/*
 * Code-behind for a plain user control whose constructor only loads the content declared in the
 * matching XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    /// <summary>
    /// Interaction logic for OperatorHeaderView.xaml
    /// </summary>
    public partial class OperatorHeaderView : UserControl
    {
        public OperatorHeaderView()
        {
            InitializeComponent();
        }
    }
}
