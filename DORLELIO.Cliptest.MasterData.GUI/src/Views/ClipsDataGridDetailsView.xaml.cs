/*
 * Code-behind for a user control whose constructor only loads its XAML-defined content and nothing
 * more.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.MasterData.GUI.Views
{
	/// <summary>
	/// Interaktionslogik für ClipsDataGridDetailsView.xaml
	/// </summary>
	public partial class ClipsDataGridDetailsView : UserControl
	{
	    public ClipsDataGridDetailsView()
        {
            this.InitializeComponent();
        }
    }
}
