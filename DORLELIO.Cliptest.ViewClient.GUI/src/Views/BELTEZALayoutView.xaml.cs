/*
 * Code-behind for a user control whose only behavior is building its XAML-defined content on
 * construction.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    /// <summary>
    /// Interaction logic for BELTEZALayoutView.xaml
    /// </summary>
    public partial class BELTEZALayoutView : UserControl
    {
        public BELTEZALayoutView()
        {
            InitializeComponent();
        }
    }
}
