/*
 * Code-behind with no logic beyond loading this user control's XAML-declared content in the
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
    /// <summary>
    /// Interaction logic for OperatorStateView.xaml
    /// </summary>
    public partial class OperatorStateView : UserControl
    {
        public OperatorStateView()
        {
            InitializeComponent();
        }
    }
}
