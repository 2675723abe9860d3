using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI.Windows;

namespace DORLELIO.Cliptest.Base.GUI.Dialogs
{
    // the ViewClient (002) shows message dialogs without continue actions
    public static partial class DialogManager
    {
        public static void ShowDialog<T>(T content, IDialogWindow parent) where T : DialogViewModelBase => ShowDialog(content, parent, null, null);
    }
}
