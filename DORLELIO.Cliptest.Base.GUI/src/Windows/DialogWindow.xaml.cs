/*
 * Declares IDialogWindow, whose implementers accept a write-only PopupIsShown flag.
 */
using System.Windows;
using System.Windows.Controls;

namespace DORLELIO.Cliptest.Base.GUI.Windows
{
    public interface IDialogWindow
    {
         bool PopupIsShown { set; }
    }
}
