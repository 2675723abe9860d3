// Written for the build: the form of ShowDialog that the Service Configurator (044) calls, with the affirmative action named clickHandler.
using DORLELIO.Cliptest.Base.GUI.ViewModels;
using DORLELIO.Cliptest.Base.GUI.Windows;

namespace DORLELIO.Cliptest.Base.GUI.Dialogs
{
    public static partial class DialogManager
    {
        public static void ShowDialog<T>(T content, IDialogWindow parent, Action<T> clickHandler) where T : DialogViewModelBase
            => ShowDialog(content, parent, clickHandler, null);
    }
}
