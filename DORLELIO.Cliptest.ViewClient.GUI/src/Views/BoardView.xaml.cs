/*
 * An empty WPF UserControl subclass that adds nothing to UserControl itself.
 */
using System.Windows.Controls;

namespace DORLELIO.Cliptest.ViewClient.GUI.Views
{
	public class BoardView : UserControl
	{
	}
}
